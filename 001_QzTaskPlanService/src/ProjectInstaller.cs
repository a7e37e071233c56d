/*
 * Registers the service with Windows at install time, so the installer tool finds it through the
 * RunInstaller attribute. It runs the service under the LocalSystem account with automatic start,
 * and its one service installer describes the service.
 */
using System.Collections.Generic;
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;

namespace QzTaskPlanService
{
    /// <summary>
    /// 生产的安装类
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private IContainer components;

        private ServiceProcessInstaller serviceProcessInstaller1;

        /// <summary>
        /// Its ServiceName "TaskPlanService" matches the name set in Service1.InitializeComponent,
        /// which the service control manager uses to find the service.
        /// </summary>
        private ServiceInstaller TaskPlanInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">是否释放托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化安装组件
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstaller1 = new ServiceProcessInstaller();
            TaskPlanInstaller = new ServiceInstaller();

            serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;

            TaskPlanInstaller.Description = "定时执行任务计划的服务";
            TaskPlanInstaller.DisplayName = "TaskPlanService";
            TaskPlanInstaller.ServiceName = "TaskPlanService";
            TaskPlanInstaller.StartType = ServiceStartMode.Automatic;

            Installers.AddRange(new Installer[]
            {
                serviceProcessInstaller1,
                TaskPlanInstaller
            });
        }
    }
}
