/*
 * Sets up log4net in code and sends all of the program's log calls through one logger. Setup
 * attaches a size-rolling file in the temp folder and an in-memory appender to the root, then sets
 * the level. GetLogFilePath and ChangeLogLevel look up the first RollingFileAppender on the root,
 * so they expect Setup to have run first. Write passes a message, or an exception at Error level,
 * to LogInternal, which drops anything below the repository threshold and calls the matching
 * log4net method.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mitator.OutlookClient.Common.Enum;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Mitator.OutlookClient.Common
{
	public static class Logger
	{
		internal static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public static void Setup(LogLevel logLevel)
		{
			var repository = (Hierarchy)LogManager.GetRepository();
			var layout = new PatternLayout { ConversionPattern = Localization.Resources.Logger_ConversionPattern };
			layout.ActivateOptions();
			// The file rolls by size only. Once it passes the resource size limit it is renamed
			// and up to 10 old files are kept, while the current file keeps the same name.
			var roller = new RollingFileAppender
			{
				AppendToFile = true,
				File = Path.GetTempPath() + Localization.Resources.Logger_FileName,
				Layout = layout,
				MaxSizeRollBackups = 10,
				MaximumFileSize = Localization.Resources.Logger_SizeMB,
				RollingStyle = RollingFileAppender.RollingMode.Size,
				StaticLogFileName = true
			};
			roller.ActivateOptions();
			// The threshold is set on the appender and the level on the root, both from the same
			// value, and ChangeLogLevel updates both in the same way.
			roller.Threshold = logLevel.ToLog4NetLevel();
			repository.Root.AddAppender(roller);

			var memory = new MemoryAppender();
			memory.ActivateOptions();

			repository.Root.AddAppender(memory);

			repository.Root.Level = logLevel.ToLog4NetLevel();
			repository.Configured = true;
		}

		public static string GetLogFilePath()
		{
			var repository = (Hierarchy)LogManager.GetRepository();
			var roller = repository.Root.Appenders.OfType<RollingFileAppender>().FirstOrDefault();
			return roller.File;
		}

		public static void ChangeLogLevel(LogLevel logLevel)
		{
			var repository = (Hierarchy)LogManager.GetRepository();

			var roller = repository.Root.Appenders.OfType<RollingFileAppender>().FirstOrDefault();
			roller.Threshold = logLevel.ToLog4NetLevel();
			repository.Root.Level = logLevel.ToLog4NetLevel();
		}

		public static void Write(LogLevel logLevel, string message)
		{
			LogInternal(logLevel, message, null);
		}

		public static void Write(Exception exception, string message)
		{
			LogInternal(LogLevel.Error, message, exception);
		}

		internal static void LogInternal(LogLevel logLevel, string message, Exception exception)
		{
			// A call is skipped only when it has neither text nor an exception, so a call with
			// just a message or just an exception is still written.
			if (string.IsNullOrEmpty(message) && exception == null) return;
			if (Log.Logger.Repository.Threshold > logLevel.ToLog4NetLevel()) return;

			if (logLevel.ToLog4NetLevel() == log4net.Core.Level.Info)
			{
				Log.Info(message, exception);
			}
			else if (logLevel.ToLog4NetLevel() == log4net.Core.Level.Warn)
			{
				Log.Warn(message, exception);
			}
			else if (logLevel.ToLog4NetLevel() == log4net.Core.Level.Error)
			{
				Log.Error(message, exception);
			}
			else if (logLevel.ToLog4NetLevel() == log4net.Core.Level.Debug)
			{
				Log.Debug(message, exception);
			}
		}
	}
}
