using System;
using System.Linq;
using System.Reflection;

namespace VELVIRIO.Tests
{
    /// <summary>
    /// Calls a library method that takes one argument per column by name: values come from an anonymous
    /// object; the rest are "" (dates: today), 0 or null. Returns the arguments, so ref/out values can be read.
    /// </summary>
    public static class Llamada
    {
        public static readonly string Hoy = DateTime.Today.ToString("yyyy-MM-dd") + " 10:00:00";

        public static object[] Invocar(object objeto, string metodo, object valores, out object resultado)
        {
            MethodInfo m = objeto.GetType().GetMethod(metodo);
            var dados = valores.GetType().GetProperties().ToDictionary(p => p.Name.ToUpperInvariant(), p => p.GetValue(valores));
            object[] args = m.GetParameters().Select(p =>
            {
                if (dados.TryGetValue(p.Name.ToUpperInvariant(), out object v)) return v;
                Type t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                if (t == typeof(string)) return p.Name.ToUpperInvariant().StartsWith("PFEC") ? Hoy : "";
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }).ToArray();
            resultado = m.Invoke(objeto, args);
            return args;
        }
    }
}
