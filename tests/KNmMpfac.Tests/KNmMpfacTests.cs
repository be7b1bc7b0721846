/*
 * Integration tests that host Servidor in-process on a free loopback port and drive a KNmMpfac
 * client against it, both through its own methods and through IAppServer. Each test gets a fresh
 * host from the constructor, and Conectar logs in as "ana" before any other call. Several tests
 * close the host and reopen it on the same port to check how the client behaves once its server
 * session is gone. Most expected values follow from what Servidor echoes back.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmMpfacWCF;
using Midas;
using Xunit;

namespace KNmMpfacBD.Tests
{
    public class KNmMpfacTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;

        public KNmMpfacTests()
        {
            // Port 0 makes the OS pick a free port, and the listener is stopped so that Servidor
            // can bind that same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = Servidor.Abrir(puerto);
        }

        public void Dispose()
        {
            // Some tests replace host, so this aborts whichever host was opened last.
            host.Abort();
        }

        private KNmMpfac Conectar()
        {
            KNmMpfac cliente = new KNmMpfac();
            cliente.Set_Appserver("localhost:" + puerto, "KNmMpfac");
            object datos;
            string error;
            // Servidor returns 0 for a non-empty user and echoes the input array as pDataOUT,
            // hence both assertions.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            return cliente;
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_o_el_error_del_servidor()
        {
            KNmMpfac cliente = Conectar();
            object datos;
            string error;
            // An empty user makes Servidor return 1 with "Falta el usuario".
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Falta el usuario", error);
            host.Close();
            host = Servidor.Abrir(puerto);
            // After the host is replaced on the same port, the test expects 1 even for the user
            // who got 0 before.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana" }, out datos, out error));
        }

        [Fact]
        public void Llamadas_de_IAppServer_llegan_al_servidor()
        {
            IAppServer app = Conectar();
            int errores, registros;
            object ownerData = null;
            byte[] paquete = Encoding.UTF8.GetBytes("<DATAPACKET/>");
            // Servidor returns null here, yet the client is expected to give DBNull.Value.
            Assert.Equal(DBNull.Value, app.AS_ApplyUpdates("Clientes", paquete, -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            object parametros = DBNull.Value;
            // The packet stored by AS_ApplyUpdates comes back unchanged. The "" expected in
            // parametros after this call and the next one does not come from Servidor, which never
            // assigns Params.
            Assert.Equal(paquete, (byte[])app.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal("", parametros);
            parametros = new object[] { "x" };
            app.AS_GetRecords("Clientes", -1, out registros, 0, "", ref parametros, ref ownerData);
            Assert.Equal("", parametros);
            Assert.Contains("Clientes", (string)app.AS_GetProviderNames());
            // Servidor answers Data.Length, so 1 means the single DBNull.Value reached it as a
            // one-element array.
            Assert.Equal(1, app.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("Clientes", app.AS_GetParams("Clientes", ref ownerData));
            Assert.Equal("fila", app.AS_RowRequest("Clientes", "fila", 1, ref ownerData));
            parametros = "p";
            // Servidor copies CommandText into Params, which comes back through the ref argument.
            app.AS_Execute("Clientes", "delete from clientes", ref parametros, ref ownerData);
            Assert.Equal("delete from clientes", parametros);
        }

        [Fact]
        public void Llamadas_de_Kactus_llegan_al_servidor()
        {
            KNmMpfac cliente = Conectar();
            object datos;
            string error;
            // Servidor echoes the input and returns its length, so DBNull.Value reached it as the
            // one-element array { "" }.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("NMPFAC");
            cliente.BuscarPathProgramaArreglo(new object[] { "NMPFAC" }, "p", "A", "ana", out datos);
            // Servidor appends the three strings to the program array, which gives four elements.
            Assert.Equal(new object[] { "NMPFAC", "p", "A", "ana" }, (object[])datos);
            // GenerarRMT returns the array length, here 2.
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "01", "2026" }));
            cliente.AsignaEmpresa(new object[] { "01" });
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])datos);
        }

        [Fact]
        public void Una_sesion_perdida_se_recupera_con_un_nuevo_login()
        {
            KNmMpfac sql = Conectar();
            IAppServer registros = Conectar();
            int errores, recs;
            object ownerData = null, parametros = DBNull.Value, datos;
            string error;
            // The packet goes into Servidor's static dictionary, so it outlives the host replaced
            // below, since both run in the same process.
            registros.AS_ApplyUpdates("Recuperado", new byte[] { 1 }, -1, out errores, ref ownerData);
            host.Close();
            host = Servidor.Abrir(puerto);
            // Both clients logged in to the old host, yet both calls are expected to succeed
            // against the new one.
            Assert.Equal(1, sql.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new byte[] { 1 }, (byte[])registros.AS_GetRecords("Recuperado", -1, out recs, 0, "", ref parametros, ref ownerData));
        }

        [Fact]
        public void Un_fallo_del_servidor_llega_como_COMException_con_su_texto()
        {
            IAppServer app = Conectar();
            int recs;
            object ownerData = null, parametros = DBNull.Value;
            // Servidor throws a FaultException for a provider with no stored packet, and the
            // client is expected to raise it as a COMException with the same text.
            COMException e = Assert.Throws<COMException>(() => app.AS_GetRecords("SinDatos", -1, out recs, 0, "", ref parametros, ref ownerData));
            Assert.Equal("El proveedor SinDatos no tiene datos", e.Message);
        }

        [Fact]
        public void Dispose_cierra_la_sesion()
        {
            KNmMpfac cliente = Conectar();
            cliente.Dispose();
            // Any call after Dispose is expected to fail with a COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
