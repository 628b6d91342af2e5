/*
 * Forwards info and warning trace messages to one sink that the host installs through Configure.
 * Until a sink is set, or after null is passed, messages are discarded.
 */
using System;
using System.Diagnostics;

namespace Jalvavel.Agent.Core.Logging
{
	public static class TraceLogTee
	{
		/// <summary>
		/// Static, so one sink serves the whole app domain, and each Configure call replaces the
		/// previous one.
		/// </summary>
		private static Action<TraceLevel, string, object[]> configuredSink;

		public static void Configure(Action<TraceLevel, string, object[]> sink)
		{
			configuredSink = sink;
		}

		internal static void Info(string format, object[] args)
		{
			Write(TraceLevel.Info, format, args);
		}

		internal static void Warning(string format, object[] args)
		{
			Write(TraceLevel.Warning, format, args);
		}

		private static void Write(TraceLevel level, string format, object[] args)
		{
			if (configuredSink != null)
			{
				configuredSink(level, format, args);
			}
		}
	}
}
