// Stand-in for the Welririx platform: task schedules, the batch manager queue (a plain stand-in for the
// server that runs tasks elsewhere: it only records) and the process log tables.
namespace Welririx.Resources
{
	public enum TimeScheduleType { NONE, OneTime }
}

namespace Welririx.Core.BatchProcessing
{
	using System;
	using System.Collections;
	using System.Data;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Resources;

	public enum BatchTaskStatus { None = 0, Scheduled = 1, Queued = 2 }
	public enum BatchTaskCategory { WelririxTask = 1 }
	public enum UserExceptionProcessType { PaymentBatch = 1 }

	public class TimeSchedule
	{
		public DateTime StartingDate { get; set; }
		public TimeScheduleType ScheduleType { get; set; }
	}

	public class BatchServer { public int ServerKey { get; set; } }

	public class BatchTask
	{
		public string TaskName { get; set; }
		public string TaskType { get; set; }
		public string Moniker { get; set; }
	}

	/// <summary>A task schedule, stored in platform.schedule.</summary>
	public class TaskSchedule
	{
		public int ScheduleKey { get; set; }
		public int TaskStatus { get; set; }
		public TimeSchedule TimeSchedule { get; } = new TimeSchedule();
		public BatchServer Server { get; } = new BatchServer();
		public BatchTask Task { get; } = new BatchTask();

		/// <summary>Saves a new schedule for the given keys; it is scheduled, not yet queued.</summary>
		public Result Save(DataProvider provider, string user, ICollection keys)
		{
			TaskStatus = (int)BatchTaskStatus.Scheduled;
			ScheduleKey = Convert.ToInt32(provider.Scalar(
				"INSERT INTO platform.schedule (startingdate, scheduletype, serverkey, taskname, tasktype, moniker, taskstatus, createdby, keylist) "
				+ "VALUES (@start, @type, @server, @task, @tasktype, @moniker, @status, @user, @keys) RETURNING schedulekey",
				"@start", TimeSchedule.StartingDate, "@type", TimeSchedule.ScheduleType.ToString(), "@server", Server.ServerKey,
				"@task", Task.TaskName, "@tasktype", Task.TaskType, "@moniker", Task.Moniker, "@status", TaskStatus,
				"@user", user, "@keys", string.Join(",", new ArrayList(keys).ToArray())));
			return Result.Success;
		}

		/// <summary>Loads the schedule with ScheduleKey; an unknown key leaves it empty.</summary>
		public Result Load(DataProvider provider)
		{
			DataTable rows = provider.Query("SELECT * FROM platform.schedule WHERE schedulekey = @key", "@key", ScheduleKey);
			if (rows.Rows.Count == 0) return new Result(null, 100, ResultSeverity.Information, "No schedule " + ScheduleKey);
			DataRow row = rows.Rows[0];
			TaskStatus = Convert.ToInt32(row["taskstatus"]);
			TimeSchedule.StartingDate = (DateTime)row["startingdate"];
			TimeSchedule.ScheduleType = (TimeScheduleType)Enum.Parse(typeof(TimeScheduleType), (string)row["scheduletype"]);
			Server.ServerKey = Convert.ToInt32(row["serverkey"]);
			Task.TaskName = (string)row["taskname"];
			Task.TaskType = (string)row["tasktype"];
			Task.Moniker = (string)row["moniker"];
			return Result.Success;
		}
	}

	/// <summary>The batch manager's queue: marks the schedule queued and logs it. Nothing runs the task here.</summary>
	public static class BatchManagerProxy
	{
		public static void EnqueueWelririxBatchTask(TaskSchedule schedule)
		{
			DataProvider provider = AppServer.Current.Provider;
			provider.Execute("UPDATE platform.schedule SET taskstatus = @status WHERE schedulekey = @key",
				"@status", (int)BatchTaskStatus.Queued, "@key", schedule.ScheduleKey);
			provider.Execute("INSERT INTO platform.batch_log (schedulekey, logdttm, message) VALUES (@key, now(), @message)",
				"@key", schedule.ScheduleKey, "@message", "Task " + schedule.Task.TaskName + " queued");
			schedule.TaskStatus = (int)BatchTaskStatus.Queued;
		}
	}

	/// <summary>Reads the user exception, system exception and batch log tables.</summary>
	public static class ProcessLog
	{
		private static DataProvider Provider(User user) => (user ?? AppServer.Current.CurrentUser).GetProvider();

		public static DataTable LoadUserExceptions(int processKey, UserExceptionProcessType type, User user)
		{
			return Provider(user).Query("SELECT exceptiondttm, message FROM platform.user_exception WHERE processkey = @key AND processtype = @type ORDER BY exceptiondttm",
				"@key", processKey, "@type", (int)type);
		}

		public static int GetUserExceptionsCount(int processKey, UserExceptionProcessType type, User user)
		{
			return Convert.ToInt32(Provider(user).Scalar("SELECT count(*) FROM platform.user_exception WHERE processkey = @key AND processtype = @type",
				"@key", processKey, "@type", (int)type));
		}

		public static FreeFormPager GetSystemExceptions(int processKey, UserExceptionProcessType type)
		{
			FreeFormPager pager = new FreeFormPager("SELECT exceptiondttm, severity, message", "FROM platform.system_exception",
				"processkey = @key AND processtype = @type", "ORDER BY exceptiondttm", Provider(null));
			pager.Parameters.AddRange(new object[] { "@key", processKey, "@type", (int)type });
			return pager;
		}

		public static int GetSystemExceptionsCount(int processKey, UserExceptionProcessType type, User user)
		{
			return Convert.ToInt32(Provider(user).Scalar("SELECT count(*) FROM platform.system_exception WHERE processkey = @key AND processtype = @type",
				"@key", processKey, "@type", (int)type));
		}

		public static DataTable LoadBatchManagerLog(int scheduleKey, User user)
		{
			return Provider(user).Query("SELECT logdttm, message FROM platform.batch_log WHERE schedulekey = @key ORDER BY logid",
				"@key", scheduleKey);
		}
	}
}
