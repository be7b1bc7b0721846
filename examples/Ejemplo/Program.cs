/*
 * Command-line example that logs in with a KNmMpfac client, applies a UTF-8 packet to provider
 * "Ejemplo" through IAppServer, reads it back and prints it, then prints the server date and the
 * result of running args[2] as SQL. Login must come first; a failed login ends the program.
 */
using System;
using System.Text;
using KNmMpfacBD;
using Midas;

namespace Ejemplo
{
    class Program
    {
        static void Main(string[] args)
        {
            KNmMpfac cliente = new KNmMpfac();
            // args[0] is the host-and-port part of the address, which is how the tests pass it.
            cliente.Set_Appserver(args[0], "KNmMpfac");
            object datos;
            string error;
            // A result of 1 means the login failed, and error then holds the reason.
            if (cliente.ProgramLogin(new object[] { args[1] }, out datos, out error) == 1)
            {
                Console.WriteLine("Login: " + error);
                return;
            }
            Console.WriteLine("Login: " + ((object[])datos)[0]);

            IAppServer appServer = cliente;
            int errores, registros;
            object ownerData = null;
            object parametros = DBNull.Value;
            // args[2] serves twice: here as the packet bytes, and below as SQL text.
            appServer.AS_ApplyUpdates("Ejemplo", Encoding.UTF8.GetBytes(args[2]), -1, out errores, ref ownerData);
            // Reads back, from the same provider name, what the previous call stored.
            byte[] paquete = (byte[])appServer.AS_GetRecords("Ejemplo", -1, out registros, 0, "", ref parametros, ref ownerData);
            Console.WriteLine("Paquete: " + Encoding.UTF8.GetString(paquete));

            Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());
            int resultado = cliente.EjecutarSQL(new object[] { args[2] }, out datos, out error);
            Console.WriteLine("SQL: " + resultado + " " + ((object[])datos)[0]);
            cliente.Dispose();
        }
    }
}
