using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmSrotfBD.Tests
{
    public class KNmSrotfTests : IDisposable
    {
        int puerto;
        ServiceHost host;
        KNmSrotf bd = new KNmSrotf();

        public KNmSrotfTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KNmSrotfWCF.KNmSrotfWCF.Abrir(puerto);
            bd.Set_Appserver("localhost:" + puerto, "KNmSrotfWCF");
        }

        public void Dispose()
        {
            host.Abort();
        }

        int Login(string clave, out object datos, out string error)
        {
            return bd.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYClave_RechazaClaveVacia()
        {
            object datos;
            string error;
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
            Assert.Equal(0, Login("secreta", out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
        }
    }
}
