using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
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
            // Binding to port 0 lets the system pick a free loopback port, which is read and
            // released so the host can listen on it and the client can target the same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KNmSrotfWCF.KNmSrotfWCF.Abrir(puerto);
            bd.Set_Appserver("localhost:" + puerto, "KNmSrotfWCF");
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of waiting on open sessions as Close
            // would.
            host.Abort();
        }

        /// <summary>
        /// The user is always "ana", so only the key decides whether the stub accepts the login.
        /// </summary>
        int Login(string clave, out object datos, out string error)
        {
            return bd.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        void Conectar()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("secreta", out datos, out error));
        }

        /// <summary>
        /// Each row is sent as its own delta; the stub answers null, which the client is expected
        /// to hand back as DBNull, with zero errors.
        /// </summary>
        void Guardar(string proveedor, params string[] filas)
        {
            object owner = null;
            int errores;
            foreach (string fila in filas)
            {
                Assert.Equal(DBNull.Value, bd.AS_ApplyUpdates(proveedor, fila, 0, out errores, ref owner));
                Assert.Equal(0, errores);
            }
        }

        /// <summary>
        /// Params is in/out so tests can see what the client writes back into it.
        /// </summary>
        object Leer(string proveedor, int cuenta, ref object parametros, out int leidas)
        {
            object owner = null;
            return bd.AS_GetRecords(proveedor, cuenta, out leidas, 0, null, ref parametros, ref owner);
        }

        /// <summary>
        /// The new host knows no sessions, so the client's existing channel has lost its login,
        /// while the static rows survive.
        /// </summary>
        void ReiniciarServidor()
        {
            host.Close();
            host = KNmSrotfWCF.KNmSrotfWCF.Abrir(puerto);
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

        [Fact]
        public void AS_GetRecords_NormalizaParametros_Y_LimitaFilas()
        {
            Conectar();
            Guardar("REC", "a", "b");
            object parametros = DBNull.Value;
            int leidas;
            // Count -1 returns both rows joined by a newline, "a\nb", and a DBNull Params comes
            // back as "".
            Assert.Equal("a\nb", Leer("REC", -1, ref parametros, out leidas));
            Assert.Equal(2, leidas);
            Assert.Equal("", parametros);
            parametros = "x";
            // Count 1 returns only the first row, and a non-empty Params "x" is also rewritten to
            // "".
            Assert.Equal("a", Leer("REC", 1, ref parametros, out leidas));
            Assert.Equal(1, leidas);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_RespuestaNulaLlegaComoDBNull()
        {
            Conectar();
            Guardar("UPD", "fila");
            object owner = null;
            // The DBNull check runs inside Guardar; a count of 1 here shows the row was stored
            // even though the server answered null.
            Assert.Equal(1, bd.AS_GetParams("UPD", ref owner));
        }

        [Fact]
        public void LlamadasDeProveedor_SeReenvian()
        {
            Conectar();
            Guardar("PRV", "uno", "dos");
            object owner = null;
            object parametros = null;
            // Provider names from every test share one list, so only membership is checked.
            Assert.Contains("PRV", ((string)bd.AS_GetProviderNames()).Split(','));
            Assert.Equal(2, bd.AS_GetParams("PRV", ref owner));
            // Row index 1 picks the second row stored.
            Assert.Equal("dos", bd.AS_RowRequest("PRV", 1, 0, ref owner));
            Assert.Equal("uno,dos", bd.AS_DataRequest("PRV", new object[] { "uno", "dos" }));
            Assert.Equal("", bd.AS_DataRequest("PRV", DBNull.Value));
            // Execute appends "tres" as a third row and returns the new count, 3, in Params.
            bd.AS_Execute("PRV", "tres", ref parametros, ref owner);
            Assert.Equal(3, parametros);
        }

        [Fact]
        public void LlamadasKactus_SeReenvian()
        {
            Conectar();
            object datos;
            Assert.Equal(2, bd.Generic(new object[] { "p", "q" }, out datos));
            Assert.Equal(new object[] { "p", "q" }, (object[])datos);
            // The stub echoes its input, so a count of 1 and {""} show the client sends DBNull as
            // a one-element array holding "".
            Assert.Equal(1, bd.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
            Assert.InRange(bd.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            bd.ActualizarSalidas("NOM");
            bd.BuscarPathProgramaArreglo(new object[] { "NOM", "CON" }, "", "", "ana", out datos);
            Assert.Equal(new object[] { "programas/NOM.exe", "programas/CON.exe" }, (object[])datos);
            Assert.Equal(3, bd.GenerarRMT(new object[] { 1, 2, 3 }));
            bd.AsignaEmpresa(new object[] { "ACME" });
            string error;
            // The stub echoes the session's company with the sentence, so "ACME" shows
            // AsignaEmpresa was kept for this session.
            Assert.Equal(0, bd.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "ACME", "SELECT 1" }, (object[])datos);
        }

        [Fact]
        public void EjecutarSQL_SentenciaVaciaDevuelveError()
        {
            Conectar();
            object datos;
            string error;
            // An empty sentence is reported through the code and the error text, not as an
            // exception.
            Assert.Equal(1, bd.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void SesionCaida_SeReconectaYReintenta()
        {
            Conectar();
            Guardar("REC2", "a");
            // The client is expected to log in again and retry the read; "a" is still there
            // because rows are static.
            ReiniciarServidor();
            object parametros = "";
            int leidas;
            Assert.Equal("a", Leer("REC2", -1, ref parametros, out leidas));
            ReiniciarServidor();
            object datos;
            string error;
            Assert.Equal(0, bd.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
            // Only the sentence is checked, since the new session's company is "" again.
            Assert.Equal("SELECT 2", ((object[])datos)[1]);
        }

        [Fact]
        public void SesionCaida_LoginRechazadoLanzaCOMException()
        {
            Conectar();
            object datos;
            string error;
            // The test expects the relogin after the restart to use this rejected key, so the read
            // fails with the login's error text.
            Login("", out datos, out error);
            ReiniciarServidor();
            object parametros = "";
            int leidas;
            Assert.Equal("Usuario o clave no válidos", Assert.Throws<COMException>(() => Leer("REC", -1, ref parametros, out leidas)).Message);
        }

        [Fact]
        public void FallosDelServidor_LleganComoCOMException()
        {
            // Before any login the server faults, and its reason arrives as the COMException
            // message.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => bd.AS_GetProviderNames()).Message);
            Conectar();
            object owner = null;
            Assert.Equal("Proveedor desconocido: NADA", Assert.Throws<COMException>(() => bd.AS_GetParams("NADA", ref owner)).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Conectar();
            bd.Dispose();
            // After Dispose every call fails, and the message starts with the
            // ObjectDisposedException type name.
            Assert.StartsWith("System.ObjectDisposedException", Assert.Throws<COMException>(() => bd.BuscarFechaServidor()).Message);
        }
    }
}
