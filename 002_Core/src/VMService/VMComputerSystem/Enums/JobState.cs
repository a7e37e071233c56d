using System;

namespace Core.VMService.VMComputerSystem.Enums
{
    /// <summary>
    /// 工作相关的定义和与属性的关系如下: CIM_ConcreteJob，CIM_ManagedElement，CIM_ManagedSystemElement，CIM_LogicalElement，CIM_EnabledLogicalElement，Msvm_ConcreteJob
    /// </summary>
    public class JobState
    {

        /// <summary>
        /// These are the JobState values read from the job object. JobCompleted keeps waiting on
        /// Starting and Running and treats anything but Completed as a failure.
        /// </summary>
        public const ushort New = 2;
        public const ushort Starting = 3;
        public const ushort Running = 4;
        public const ushort Suspended = 5;
        public const ushort ShuttingDown = 6;
        /// <summary>
        ///  任务完成
        /// </summary>
        public const ushort Completed = 7;
        /// <summary>
        ///  任务终止
        /// </summary>
        public const ushort Terminated = 8;
        /// <summary>
        /// 任务被杀掉
        /// </summary>
        public const ushort Killed = 9;
        /// <summary>
        /// 异常
        /// </summary>
        public const ushort Exception = 10;
        /// <summary>
        /// 维护  如果此工作正在执行，则正在执行某种类型的服务操作，例如升级或修补。 在工作进行时，
        /// 它应该不响应正常操作。任何人联系服务或正常操作都行为未定义。 应该不能将进程设置为该值。它应该只返回该值。
        /// </summary>
        public const ushort Service = 11;

    }
}
