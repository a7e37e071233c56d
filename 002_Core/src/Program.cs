using System;
using System.ServiceProcess;

namespace Core
{
    /// <summary>
    /// 程序入口：带 -console 参数时在控制台运行监听，否则作为Windows服务运行
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "-console")
            {
                new Listeners().OnStart();
                Console.WriteLine("Core is listening; press Ctrl+C to stop.");
                return;
            }
            ServiceBase.Run(new CoreService());
        }
    }

    /// <summary>
    /// 被控端服务，启动和停止监听
    /// </summary>
    public class CoreService : ServiceBase
    {
        private Listeners listeners;

        public CoreService()
        {
            ServiceName = "Core";
        }

        protected override void OnStart(string[] args)
        {
            listeners = new Listeners();
            listeners.OnStart();
        }

        protected override void OnStop()
        {
            listeners.OnStop();
        }
    }
}
