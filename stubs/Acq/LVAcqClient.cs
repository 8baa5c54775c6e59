// Stand-in for the acquisition system's client thread (another product).
using System.Threading;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.LVDacEms.Acq
{
    /// <summary>
    /// A background thread that calls its InitializeAcq once, then polls the provider it got and
    /// hands each non-empty batch to its UpdateData.
    /// </summary>
    public class LVAcqClient : IAcqClient
    {
        public const int PollInterval = 500;

        private readonly InitializeAcq initializeAcq;
        private readonly UpdateData updateData;
        private readonly Thread thread;
        private volatile bool running;

        public LVAcqClient(InitializeAcq initializeAcq, UpdateData updateData)
        {
            this.initializeAcq = initializeAcq;
            this.updateData = updateData;
            thread = new Thread(Run);
            thread.IsBackground = true;
        }

        public void ResumeThread()
        {
            running = true;
            thread.Start();
        }

        public void StopThread()
        {
            running = false;
            if (thread.IsAlive)
                thread.Join(2 * PollInterval);
        }

        private void Run()
        {
            IAcqDataProvider provider = initializeAcq();
            while (running)
            {
                LVAcqData[] batch = provider.GetData();
                if (batch != null && batch.Length > 0)
                    updateData(batch);
                Thread.Sleep(PollInterval);
            }
        }
    }
}
