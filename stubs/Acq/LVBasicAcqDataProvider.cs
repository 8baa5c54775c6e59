// Stand-in for the acquisition server's data provider (another product): instead of reading the
// 9063 module, it builds each frame from the next line of a frames file, cycling.
using System;
using System.Globalization;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.Acq
{
    public class LVBasicAcqDataProvider : MarshalByRefObject, IAcqDataProvider
    {
        private readonly string[] frameLines;
        private int nextLine;
        private Type dataType;
        private int count;

        /// <param name="frameLines">One frame a line: numbers parted by white space, each sent
        /// as a little-endian float.</param>
        public LVBasicAcqDataProvider(string[] frameLines)
        {
            this.frameLines = frameLines;
        }

        public void InitDataReception(Type dataType, int moduleIndex, int count)
        {
            this.dataType = dataType;
            this.count = count;
        }

        public LVAcqData[] GetData()
        {
            if (dataType == null || frameLines.Length == 0)
                return new LVAcqData[0];
            LVAcqData[] batch = new LVAcqData[count];
            for (int i = 0; i < count; i++)
            {
                LVAcqData frame = (LVAcqData)Activator.CreateInstance(dataType);
                string[] numbers = frameLines[nextLine].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                nextLine = (nextLine + 1) % frameLines.Length;
                for (int n = 0; n < numbers.Length && n * 4 < frame.mData.Length; n++)
                {
                    byte[] bytes = BitConverter.GetBytes(float.Parse(numbers[n], CultureInfo.InvariantCulture));
                    if (!BitConverter.IsLittleEndian)
                        Array.Reverse(bytes);
                    bytes.CopyTo(frame.mData, n * 4);
                }
                batch[i] = frame;
            }
            return batch;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
