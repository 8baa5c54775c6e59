// Stand-in for the acquisition system's interfaces (another product): only what the instrument calls.
using System;
using RaltaLia.Acq;

namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// The acquisition server's factory, published over .NET Remoting: one shared instance of a
    /// type per 9063 module index, or a new instance each call.
    /// </summary>
    public interface IFactory
    {
        object GetMultiInstanceOf(Type type, int index);
        object CreateMultiInstance(Type type, int index, object[] args);
    }

    /// <summary>
    /// A client that receives acquisition data.
    /// </summary>
    public interface IAcqClient
    {
    }

    /// <summary>
    /// Hands out the frames acquired since the last call; an empty batch when there are none.
    /// </summary>
    public interface IAcqDataProvider
    {
        LVAcqData[] GetData();
    }
}
