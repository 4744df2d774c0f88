using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace POS.Tests
{
    /// <summary>
    /// Runs code with the console's input and output redirected, and code in an application
    /// domain whose configuration adds the DataSecurity connection string.
    /// </summary>
    public static class ConsoleRun
    {
        /// <summary>
        /// Runs the action reading the given input lines from the console; returns what it wrote.
        /// </summary>
        public static string Capture(Action action, string input = "")
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            var output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(input));
                Console.SetOut(output);
                action();
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>
        /// Runs the console program, POSConsole.Program.Main, with the arguments and typed input.
        /// </summary>
        public static string Main(string input, params string[] args)
        {
            MethodInfo main = typeof(POSConsole.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return Capture(() => main.Invoke(null, new object[] { args }), input);
        }

        /// <summary>
        /// Calls a public static method returning a string in a new application domain configured
        /// with the test configuration plus the DataSecurity connection string.
        /// </summary>
        public static string InDataSecurityDomain(Type type, string method)
        {
            string config = Path.Combine(Path.GetTempPath(), "pos-datasecurity-" + Guid.NewGuid().ToString("N") + ".config");
            XDocument document = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            document.Root.Element("connectionStrings").Add(new XElement("add",
                new XAttribute("name", "DataSecurity"),
                new XAttribute("connectionString", "data source=127.0.0.1,14331;initial catalog=cashone_db;user id={0};password={1};MultipleActiveResultSets=False;App=EntityFramework"),
                new XAttribute("providerName", "System.Data.SqlClient")));
            document.Save(config);

            AppDomain domain = AppDomain.CreateDomain("DataSecurity", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            try
            {
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                return runner.Call(type.AssemblyQualifiedName, method);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        /// <summary>
        /// Calls a static method inside the domain it was created in.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            public string Call(string typeName, string method)
            {
                return (string)Type.GetType(typeName, true).GetMethod(method).Invoke(null, null);
            }
        }
    }
}
