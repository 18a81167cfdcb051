/*
 * Maps the application's LogLevel to log4net levels: None is logged as Error, and Debug or any
 * unlisted value falls back to Debug.
 */
using System;

namespace Mitator.OutlookClient.Common.Enum
{
	
	public static class LogLevelExtensions
	{
		public static log4net.Core.Level ToLog4NetLevel(this LogLevel logLevel)
		{
			switch (logLevel)
			{
				case LogLevel.Info:
					return log4net.Core.Level.Info;
				case LogLevel.Warning:
					return log4net.Core.Level.Warn;
				case LogLevel.Error:
				case LogLevel.None:
					return log4net.Core.Level.Error;
				case LogLevel.Debug:
				default:
					return log4net.Core.Level.Debug;
			}
		}
	}
}
