// Plays the Delphi client, which loads KNmSrotf through COM and can't run here: it creates the class
// directly and makes each of its calls once against the server named by the arguments.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KNmSrotfBD;

namespace Ejemplo
{
    class Ejemplo
    {
        /// <summary>
        /// Renders values for printing: arrays become "{a, b}" with nested arrays handled by
        /// recursion, so {"x", {1, 2}} prints as "{x, {1, 2}}". DBNull prints as "DBNull", and
        /// everything else goes through Convert.ToString, which gives "" for null.
        /// </summary>
        static string Texto(object valor)
        {
            if (valor is object[])
            {
                return "{" + string.Join(", ", ((object[])valor).Select(Texto)) + "}";
            }
            return valor is DBNull ? "DBNull" : Convert.ToString(valor);
        }

        static int Main(string[] args)
        {
            // The connection, the user, the key, the company and the provider take five arguments,
            // and at least one row is needed, so anything shorter prints usage and exits with 2.
            if (args.Length < 7)
            {
                Console.WriteLine("Uso: Ejemplo.exe HOST:PUERTO SERVICIO USUARIO CLAVE EMPRESA PROVEEDOR FILA [FILA ...]");
                return 2;
            }
            string proveedor = args[5];
            // Rows are typed as object so the same array can be passed where the calls expect
            // object[] or object.
            object[] filas = args.Skip(6).ToArray<object>();
            KNmSrotf bd = new KNmSrotf();
            try
            {
                bd.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                // A code of 1 stops the run with exit code 1, before any provider call.
                int codigo = bd.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + codigo + " " + Texto(datos) + " " + error);
                if (codigo == 1)
                {
                    return 1;
                }
                // One owner value is passed by reference to every provider call that takes it.
                object owner = null;
                int cuenta;
                foreach (object fila in filas)
                {
                    // Each row is sent as a separate delta, and cuenta receives that update's
                    // error count.
                    Console.WriteLine("AS_ApplyUpdates: " + Texto(bd.AS_ApplyUpdates(proveedor, fila, 0, out cuenta, ref owner)) + " errores " + cuenta);
                }
                // Starts as DBNull, is passed to AS_GetRecords and then reused by AS_Execute,
                // whose result is printed from it.
                object parametros = DBNull.Value;
                object registros = bd.AS_GetRecords(proveedor, -1, out cuenta, 0, null, ref parametros, ref owner);
                // Records come back as newline-separated text, and the replacement keeps them on
                // one printed line.
                Console.WriteLine("AS_GetRecords: " + cuenta + " filas: " + Texto(registros).Replace("\n", " | "));
                Console.WriteLine("AS_GetProviderNames: " + Texto(bd.AS_GetProviderNames()));
                Console.WriteLine("AS_GetParams: " + Texto(bd.AS_GetParams(proveedor, ref owner)));
                Console.WriteLine("AS_RowRequest: " + Texto(bd.AS_RowRequest(proveedor, 0, 0, ref owner)));
                Console.WriteLine("AS_DataRequest: " + Texto(bd.AS_DataRequest(proveedor, filas)));
                // The command is "EXEC" followed by the rows joined with spaces, so rows x and y
                // give "EXEC x y".
                bd.AS_Execute(proveedor, "EXEC " + string.Join(" ", filas), ref parametros, ref owner);
                Console.WriteLine("AS_Execute: " + Texto(parametros));
                codigo = bd.Generic(filas, out datos);
                Console.WriteLine("Generic: " + codigo + " " + Texto(datos));
                Console.WriteLine("BuscarFechaServidor: " + bd.BuscarFechaServidor());
                // Sets the company before EjecutarSQL, whose reply the tests show carries the
                // session's company.
                bd.AsignaEmpresa(new object[] { args[4] });
                Console.WriteLine("AsignaEmpresa: " + args[4]);
                codigo = bd.EjecutarSQL(new object[] { "SELECT * FROM " + proveedor }, out datos, out error);
                Console.WriteLine("EjecutarSQL: " + codigo + " " + Texto(datos) + " " + error);
                bd.BuscarPathProgramaArreglo(new object[] { proveedor }, "", "", args[2], out datos);
                Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datos));
                Console.WriteLine("GenerarRMT: " + bd.GenerarRMT(new object[] { proveedor }));
                bd.ActualizarSalidas(proveedor);
                Console.WriteLine("ActualizarSalidas: " + proveedor);
                // After Dispose the client fails every call, as the tests show, so it comes last.
                bd.Dispose();
                Console.WriteLine("Dispose");
                return 0;
            }
            catch (COMException ex)
            {
                // Server faults and failed relogins reach the client as COMException, per the
                // tests; these end with exit code 1, and any other exception is left uncaught.
                Console.WriteLine("COMException: " + ex.Message);
                return 1;
            }
        }
    }
}
