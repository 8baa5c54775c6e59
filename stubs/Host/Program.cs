// Stand-in for the training system's host application (another product): it calls the running
// instrument's module, published on the instrument's third argument's port, as the host would.
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.Host
{
    public static class Program
    {
        /// <summary>
        /// Arguments: PORT get | PORT set FIELD=VALUE ... | PORT ai T0 ... T7 | PORT units N
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LVHarmonicHost PORT get | set FIELD=VALUE ... | ai T0 T1 T2 T3 T4 T5 T6 T7 | units N");
                return 2;
            }
            LVHarmonicModule module = (LVHarmonicModule)Activator.GetObject(typeof(LVHarmonicModule),
                "tcp://localhost:" + args[0] + "/" + LVHarmonic.ModuleUri);
            LVHarmonicEmsSerializable settings = new LVHarmonicEmsSerializable();
            switch (args[1])
            {
                case "get":
                    module.GetSettings(ref settings);
                    foreach (FieldInfo field in typeof(LVHarmonicEmsSerializable).GetFields())
                    {
                        Console.WriteLine("{0}={1}", field.Name, Format(field.GetValue(settings)));
                    }
                    break;
                case "set":
                    // Fields not given keep their current values.
                    module.GetSettings(ref settings);
                    for (int i = 2; i < args.Length; i++)
                    {
                        string[] pair = args[i].Split('=');
                        FieldInfo field = typeof(LVHarmonicEmsSerializable).GetField(pair[0]);
                        field.SetValue(settings, Parse(field.FieldType, pair[1]));
                    }
                    module.SetSettings(settings);
                    break;
                case "ai":
                    int[] types = new int[8];
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i] = int.Parse(args[2 + i]);
                    }
                    ((LVHarmonicModuleForm)module.ModuleForm).AIChanged(types);
                    break;
                case "units":
                    ((LVHarmonicModuleForm)module.ModuleForm).UnitsChanged(int.Parse(args[2]));
                    break;
                default:
                    Console.Error.WriteLine("unknown call: " + args[1]);
                    return 2;
            }
            return 0;
        }

        private static string Format(object value)
        {
            if (value is Point)
            {
                return ((Point)value).X + "," + ((Point)value).Y;
            }
            if (value is Size)
            {
                return ((Size)value).Width + "," + ((Size)value).Height;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Parse(Type type, string text)
        {
            string[] pair = text.Split(',');
            if (type == typeof(Point))
            {
                return new Point(int.Parse(pair[0]), int.Parse(pair[1]));
            }
            if (type == typeof(Size))
            {
                return new Size(int.Parse(pair[0]), int.Parse(pair[1]));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
