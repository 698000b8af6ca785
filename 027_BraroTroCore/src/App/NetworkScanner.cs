using System;
using System.Collections.Generic;
using Ixsalin.Core;
using ValsaRex.Core;

namespace BraroTro.Core.App
{
    public class NetworkScanner : BaseUpdatable, INetworkScanner
    {
        private ITimingHelper timing;
        private ProgressThread progressThread;
        private ScanNetworkCommand command;
        private NetworkScannerState state;
        private SimpleArray<IValsaRexConnectionInfo> connections;

        public NetworkScanner(ITimingHelper timing)
        {
            this.timing = timing;
            state = NetworkScannerState.Idle;
            connections = new SimpleArray<IValsaRexConnectionInfo>();
            progressThread = new ProgressThread(timing, "NetworkScanner");
            progressThread.IsRunningChanged += OnProgressThreadIsRunningChanged;
        }
        public void Shutdown()
        {
            progressThread.Shutdown();
        }

        private void OnProgressThreadIsRunningChanged()
        {
            if (command == null) return;
            if (progressThread.IsRunning) return;
            connections.Clear();
            connections.AddRange(command.NewConnections);
            SetState(NetworkScannerState.Complete);
        }

        #region INetworkScanner Members

        public void Scan()
        {
            SetState(NetworkScannerState.Scanning);
            command = new ScanNetworkCommand(timing);
            progressThread.SetCommand(command);
        }

        public void StopScan()
        {
            SetState(NetworkScannerState.Cancelled);
            progressThread.CancelCurrent();
        }

        public event SimpleHandler StateChanged;

        #endregion

        private void SetState(NetworkScannerState state)
        {
            Tools.UpdateStruct(ref this.state, state, StateChanged);
        }

        #region INetworkScanner Members

        public IProgressInfo ScanProgress
        {
            get { return progressThread; }
        }

        #endregion

        #region INetworkScanner Members

        public NetworkScannerState State
        {
            get { return state; }
        }

        public IArray<IValsaRexConnectionInfo> Connections
        {
            get { return connections; }
        }

        #endregion

        private class ConnectToValsaRexCalculation : ICalculation
        {
            private ClientSocket clientSocket;
            private ValsaRexClientAuthoriser authoriser;
            private IProgressThreadInfo threadInfo;

            public ConnectToValsaRexCalculation(ITimingHelper timing)
            {
                Host = string.Empty;
                Port = 0;
                Connected = false;
                threadInfo = null;
                this.clientSocket = new ClientSocket(timing);
                this.authoriser = new ValsaRexClientAuthoriser(clientSocket);
            }
            public void Shutdown()
            {
                clientSocket.Shutdown();
            }
            public void Set(string host, int port, IProgressThreadInfo threadInfo)
            {
                Host = host;
                Port = port;
                Connected = false;
                this.threadInfo = threadInfo;
            }
            #region ICalculation Members

            public void Calculate()
            {
                Connected = false;
                if (threadInfo == null) return;
                if (threadInfo.HasBeenCancelled) return;

                if (!clientSocket.TryOpen(Host, Port))
                {
                    return;
                }
                if (authoriser.Authorise(Host))
                {
                    Connected = true;
                }
                clientSocket.Close();
            }
            public string Host { get; private set; }
            public int Port { get; private set; }
            public bool Connected { get; private set; }

            #endregion




            public ValsaRexConnectionType ConnectionType
            {
                get { return this.authoriser.ConnectionType; }
            }
        }

        private class ScanNetworkCommand : IProgressThreadCommand
        {
            private ITimingHelper timing;
            private const int NmrCalcs = 8;
            private ThreadPoolHelper threadPool;
            private SimpleArray<ConnectToValsaRexCalculation> calculations;
            private int iCheck;
            private int nToCheck;
            private SimpleArray<IValsaRexConnectionInfo> newConnections;
            #region IProgressThreadCommand Members

            public ScanNetworkCommand(ITimingHelper timing)
            {
                this.timing = timing;
                this.newConnections = new SimpleArray<IValsaRexConnectionInfo>();
                threadPool = new ThreadPoolHelper(true, false);
                calculations = new SimpleArray<ConnectToValsaRexCalculation>();
                for (int i = 0; i < NmrCalcs; i++)
                {
                    calculations.Add(threadPool.AddCalculation(new ConnectToValsaRexCalculation(timing)));
                }
            }

            public void Run(IProgressThreadInfo threadInfo)
            {
                var roots = FindRoots();
                iCheck = 0;
                nToCheck = 256 * roots.Count;
                foreach (string root in roots)
                {
                    if (threadInfo.HasBeenCancelled) break;
                    ScanRoot(threadInfo, root);
                }
                foreach (ConnectToValsaRexCalculation calc in calculations)
                {
                    calc.Shutdown();
                }
            }

            private IArray<string> FindRoots()
            {
                SimpleArray<string> roots = new SimpleArray<string>();
                var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                foreach (var address in host.AddressList)
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        int ilast = address.ToString().LastIndexOf('.');
                        if (ilast >= 0)
                        {
                            string rootStr = address.ToString().Substring(0, ilast);
                            roots.Add(rootStr);
                        }
                    }
                }
                return roots;
            }

            private void ScanRoot(IProgressThreadInfo threadInfo, string root)
            {
                for (int i = 0; i < 256; i += NmrCalcs)
                {
                    if (threadInfo.HasBeenCancelled) return;
                    for (int j = 0; j < NmrCalcs; j++)
                    {
                        string fullIP = string.Format("{0}.{1}", root, i + j);
                        calculations[j].Set(fullIP, ValsaRexConstants.ValsaRexPort, threadInfo);
                    }
                    threadPool.Run();
                    foreach (var calc in calculations)
                    {
                        if (calc.Connected)
                        {
                            newConnections.Add(new ValsaRexConnectionInfo(calc.Host, calc.Port, calc.ConnectionType));
                        }
                    }
                    iCheck += NmrCalcs;
                    threadInfo.SetProgress(iCheck, nToCheck);
                }

            }
            #endregion

            public IArray<IValsaRexConnectionInfo> NewConnections
            {
                get { return newConnections; }
            }
        }





    }
}
