using System.IO;
using System.Reflection;
using ApiPub;

namespace Tests
{
    /// <summary>
    /// The install folder (bin/, where the programs and these tests are built) as a test leaves it:
    /// its own ini, a fresh MidaRen.db and an empty log.
    /// </summary>
    public static class Install
    {
        public const string Dsn = "MidaRen";

        public static string File(string name)
        {
            return Path.Combine(Comm.GetThisPath(), name);
        }

        public static void Reset(string ini)
        {
            // File.Delete does nothing for a missing file, so Reset also works on a folder that
            // has never been used.
            foreach (string f in new[] { "MidaRen.db", "ExceptionService.log" })
                System.IO.File.Delete(File(f));
            System.IO.File.WriteAllText(File("MidaRen.ini"), ini);
        }

        public static string Log()
        {
            return System.IO.File.Exists(File("ExceptionService.log")) ? System.IO.File.ReadAllText(File("ExceptionService.log")) : "";
        }

        public static object Call(object target, string method, object[] args)
        {
            // Non-public methods are included so tests can call OnStart and timer1_Tick directly.
            // Two overloads with the same name would make GetMethod throw AmbiguousMatchException.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }
    }
}
