using System.ServiceProcess;

namespace QzTaskPlanService
{
    /// <summary>
    /// 程序的入口
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            // ServerUrl is set before Service1 is created, because its constructor already calls
            // GetTaskList. The ServerUrl setting of App.config, when present, is used instead of IIS.
            QzTaskPlanService.Helper.FastLib.ServerUrl = System.Configuration.ConfigurationManager.AppSettings["ServerUrl"] ?? QzTaskPlanService.Helper.TaskPlanHandler.GetServerUrl();

            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[]
            {
                new QzTaskPlanService.Service1()
            };

            ServiceBase.Run(ServicesToRun);
        }
    }
}
