-- Schema of the SystemQuery stand-in (stubs/SystemQuery), run at its start: the task plan table that
-- 001_QzTaskPlanService's SQL names (FastLib.GetTaskList, GetTaskPlanList, UpdateTastPlanLastDate).
create table if not exists Task_Plan
(
    RecID serial primary key,
    TaskInfo varchar(200),
    TaskType int,
    TaskUrl varchar(500),
    GapMinute int,
    GapDay int,
    RunCirle int,
    StartTime time,
    EndTime time,
    Remark2 varchar(500),
    NextRunTime timestamp,
    LastRunTime timestamp
);
