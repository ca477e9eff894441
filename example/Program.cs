using System;
using System.Data;
using VELVIRIO;

// Reads the settings in App.config (copied beside the program as Example.dll.config) and prints
// the portal's lookup lists.
class Program
{
    static void Main()
    {
        var tablas = new ClsTablasSecundarias_DA();
        DataTable dt = null;

        tablas.ObTipoDocumentoDA(ref dt);
        Console.WriteLine("Tipos de comprobante:");
        foreach (DataRow r in dt.Rows) Console.WriteLine("  " + r["COD_TIP_CPE"] + " " + r["TXT_DESCR_CPE"]);

        tablas.ObjMonedaDA(ref dt);
        Console.WriteLine("Monedas:");
        foreach (DataRow r in dt.Rows) Console.WriteLine("  " + r["COD_MND"] + " " + r["TXT_DESCR"]);
    }
}
