using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens a WCF channel of contract T to the Kactus service named servicio on servidor (host:port).
    // Transport security encrypts the channel and authenticates the server with Windows credentials;
    // Mono's WCF leaves net.tcp unprotected whatever the mode.
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string servidor, string servicio)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
        }

        public T Channel
        {
            // Every read builds a new channel from the one factory.
            get { return factory.CreateChannel(); }
        }
    }
}
