using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens a WCF channel of contract T to the Kactus service valueB on the server valueA (host:port).
    // Transport security encrypts the channel and authenticates the server with Windows credentials;
    // Mono's WCF leaves net.tcp unprotected whatever the mode.
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
