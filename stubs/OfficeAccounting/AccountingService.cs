// Stand-in for the remote accounting service that receives the point-of-sale data export. It
// takes the same call as that service (the Save method of a net.tcp SearchInput service at
// oa/cashone/data) and stores each record it receives, its field name and export query, as one
// line in a file, so an export can be seen to arrive.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using PrileTor.CRUDS.Repository;
using PrileTor.ICRUDS;

namespace OfficeAccounting
{
    /// <summary>
    /// Receives exported records and appends them to a file.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class AccountingService : CRUDLMRepository<SearchInput>
    {
        private readonly string m_File;

        /// <summary>
        /// Initializes a new instance that stores records in the given file.
        /// </summary>
        public AccountingService(string file)
        {
            m_File = file;
        }

        /// <summary>
        /// Stores each record of the batch as "field TAB query" and returns how many were stored.
        /// </summary>
        public int Save(SearchInput searchInput)
        {
            int count = 0;
            foreach (SearchField record in searchInput.keywords ?? new System.Collections.Generic.List<SearchField>())
            {
                File.AppendAllText(m_File, record.field + "\t" + record.value + Environment.NewLine);
                count += 1;
            }
            return count;
        }

        /// <summary>
        /// Hosts a service on 127.0.0.1 at the given port, storing in the given file.
        /// </summary>
        public static ServiceHost Host(int port, string file)
        {
            var host = new ServiceHost(new AccountingService(file), new Uri(string.Format("net.tcp://127.0.0.1:{0}/", port)));
            // Streamed, as the export client's binding is; under Mono each client then makes one call.
            var binding = new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            host.AddServiceEndpoint(typeof(IWCFService<SearchInput>), binding, "oa/cashone/data");
            host.Open();
            return host;
        }

        /// <summary>
        /// mono OfficeAccounting.exe PORT FILE
        /// </summary>
        public static void Main(string[] args)
        {
            Host(int.Parse(args[0]), args[1]);
            Console.WriteLine("listening on 127.0.0.1:{0}/oa/cashone/data", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
