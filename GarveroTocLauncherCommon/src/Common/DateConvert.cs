/*
 * Turns a time into a ten-digit stamp whose value changes only when the clock hour changes.
 */
using System;

namespace Garvero.Toc.Launcher.Common.Common
{
    public class DateConvert
    {
        /// <summary>
        /// 24小时制的日期加小时，如 2026122419，每小时变化一次
        /// </summary>
        public static string Short24PatternHour(DateTime time)
        {
            return time.ToString("yyyyMMddHH");
        }
    }
}
