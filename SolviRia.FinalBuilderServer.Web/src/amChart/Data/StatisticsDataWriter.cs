/*
 * Produces success and failure counts of finished builds for one project, bucketed by hour of day,
 * weekday, calendar day, week of year or month. Write validates the requested type, fetches build
 * history for an optional tick-based date range and dispatches to one helper. Each helper adds
 * every bucket to the series and seeds zero counts in a ProjectStatisticsData. It then increments
 * the bucket of each build that is not still running. Finally CreateGraphs turns both count tables
 * into a success graph and a failure graph, whose value ids match the series ids.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;
using System.Collections.Specialized;
using SolviRia.FinalBuilderServer.Web.amChart.Data;

namespace SolviRia.FinalBuilderServer.Web.amChart.Data
{
    public class StatisticsDataWriter : GraphDataWriterBase
    {
        /// <summary>
        /// Converts one bucket-and-count pair into a chart value whose id is the series id of that
        /// bucket.
        /// </summary>
        private delegate DataValue AppendGraphValueHandler<T>(KeyValuePair<T, Int32> value);
        private static AppendGraphValueHandler<int> s_appendTimeOfDayValue = (KeyValuePair<int, int> value) => new DataValue(value.Key, value.Value.ToString());
        private static AppendGraphValueHandler<DayOfWeek> s_appendDayOfWeekValue = (KeyValuePair<DayOfWeek, int> value) => new DataValue((int)value.Key, value.Value.ToString());
        private static AppendGraphValueHandler<int> s_appendWeekValue = (KeyValuePair<int, int> value) => new DataValue(value.Key, value.Value.ToString());
        private static AppendGraphValueHandler<MonthOfYear> s_appendMonthValue = (KeyValuePair<MonthOfYear, int> value) => new DataValue((int)value.Key, value.Value.ToString());

        #region Inner Classes
        /// <summary>
        /// Holds two count tables keyed by bucket, one for successful builds and one for failed
        /// builds.
        /// </summary>
        private class ProjectStatisticsData<T>
        {
            private Dictionary<T, int> _successfulBuilds;
            private Dictionary<T, int> _failedBuilds;

            public ProjectStatisticsData()
            {
                _successfulBuilds = new Dictionary<T, int>();
                _failedBuilds = new Dictionary<T, int>();
            }

            /// <summary>
            /// Uses Dictionary.Add, so seeding the same bucket twice for the same result throws.
            /// </summary>
            public void AddStatistic(T index, int value, bool result)
            {
                if (result)
                {
                    _successfulBuilds.Add(index, value);
                }
                else
                {
                    _failedBuilds.Add(index, value);
                }
            }

            /// <summary>
            /// The bucket must already be seeded, because reading a missing key throws; this is why
            /// every helper first calls AddStatistic with zero for all buckets.
            /// </summary>
            public void IncrementStatistic(T index, bool result)
            {
                if (result)
                {
                    _successfulBuilds[index] = _successfulBuilds[index] + 1;
                }
                else
                {
                    _failedBuilds[index] = _failedBuilds[index] + 1;
                }
            }

            public Dictionary<T, int> SuccessfulBuilds
            {
                get { return _successfulBuilds; }
                set { _successfulBuilds = value; }
            }

            public Dictionary<T, int> FailedBuilds
            {
                get { return _failedBuilds; }
                set { _failedBuilds = value; }
            }
        }
        #endregion

        #region Enumeration
        private enum MonthOfYear
        {
            January,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        }

        /// <summary>
        /// The member names are matched against the Type request parameter.
        /// </summary>
        private enum StatisticsGraphTypes
        {
            TimeOfDay,
            DayOfWeek,
            Day,
            Week,
            Month
        }
        #endregion
        #region GraphDataWriterBase Implementation
        public override GraphData Write(NameValueCollection parameters)
        {
            // Enum.IsDefined with a string compares member names case-sensitively, so "Week"
            // matches but "week" or "3" does not; an unrecognised type makes Write return null.
            if (Enum.IsDefined(typeof(StatisticsGraphTypes), parameters["Type"]))
            {
                StatisticsGraphTypes graph = (StatisticsGraphTypes)Enum.Parse(typeof(StatisticsGraphTypes), parameters["Type"]);

                string projectName = parameters["ProjectName"];
                DateTime fromDate = DateTime.MinValue;
                DateTime toDate = DateTime.MaxValue;
                long fromParam;
                long toParam;
                // Both bounds must parse as ticks; otherwise all history is requested.
                if (long.TryParse(parameters["From"], out fromParam) && long.TryParse(parameters["To"], out toParam))
                {
                    fromDate = new DateTime(fromParam);
                    toDate = new DateTime(toParam);
                }

                BuildHistoryDef[] history = _server.GetBuildHistory(projectName, fromDate, toDate);

                switch (graph)
                {
                    case StatisticsGraphTypes.TimeOfDay:
                        return GetTimeOfDayGraph(projectName, history);
                    case StatisticsGraphTypes.DayOfWeek:
                        return GetDayOfWeekGraph(projectName, history);
                    case StatisticsGraphTypes.Day:
                        return GetDayGraph(projectName, history);
                    case StatisticsGraphTypes.Month:
                        return GetMonthGraph(projectName, history);
                    case StatisticsGraphTypes.Week:
                        return GetWeekGraph(projectName, history);
                }
            }
            return null;
        }
        #endregion

        #region Helpers
        private GraphData GetTimeOfDayGraph(string projectName, BuildHistoryDef[] history)
        {
            GraphData graph = new GraphData();


            ProjectStatisticsData<int> stats = new ProjectStatisticsData<int>();
            // Creates twenty-four hourly buckets labelled "00:00" to "23:00", each starting with
            // zero successes and zero failures.
            for (int i = 0; i < 24; i++)
            {
                graph.Series.Add(new DataValue(i, string.Format("{0:00}:00", i)));
                stats.AddStatistic(i, 0, true);
                stats.AddStatistic(i, 0, false);
            }

            foreach (BuildHistoryDef def in history)
            {
                // Running builds have no outcome yet and are left out; a RunStatus of true counts
                // as a success.
                if (!def.BuildRunning)
                {
                    // Only the hour of the start time matters, so a build started at 14:37 is
                    // counted under 14:00, whichever day it ran.
                    int time = def.RunStart.TimeOfDay.Hours;
                    stats.IncrementStatistic(time, def.RunStatus);
                }
            }
            CreateGraphs(graph, stats, s_appendTimeOfDayValue);

            return graph;
        }

        private GraphData GetDayOfWeekGraph(string projectName, BuildHistoryDef[] history)
        {
            GraphData graph = new GraphData();

            ProjectStatisticsData<DayOfWeek> stats = new ProjectStatisticsData<DayOfWeek>();
            // DayOfWeek runs from Sunday as 0 to Saturday as 6, and those numbers become the
            // series ids.
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                graph.Series.Add(new DataValue((int)day, Enum.GetName(typeof(DayOfWeek), day)));
                stats.AddStatistic(day, 0, true);
                stats.AddStatistic(day, 0, false);
            }

            foreach (BuildHistoryDef def in history)
            {
                if (!def.BuildRunning)
                {
                    DayOfWeek day = def.RunStart.DayOfWeek;
                    stats.IncrementStatistic(day, def.RunStatus);
                }
            }
            CreateGraphs(graph, stats, s_appendDayOfWeekValue);

            return graph;
        }

        private GraphData GetDayGraph(string projectName, BuildHistoryDef[] historyArray)
        {
            List<BuildHistoryDef> history = new List<BuildHistoryDef>(historyArray);
            GraphData graph = new GraphData();

            ProjectStatisticsData<DateTime> stats = new ProjectStatisticsData<DateTime>();
            // With no history, the result has neither series nor graphs.
            if (history.Count > 0)
            {
                // After sorting with the date comparer, the start dates of the first and last
                // entries bound the range, and every day between them gets a bucket even if no
                // build ran that day.
                history.Sort(new BuildHistoryDef.BuildHistoryDateComparer());
                DateTime fromDate = history[0].RunStart.Date;
                DateTime toDate = history[history.Count - 1].RunStart.Date;
                DateTime date = fromDate;
                List<DateTime> dates = new List<DateTime>();
                // For example, builds on the 3rd and the 5th of a month give three categories with
                // ids 0, 1 and 2, with the 4th showing zero counts.
                while (date <= toDate)
                {
                    dates.Add(date);
                    date = date.Date.AddDays(1);
                }

                foreach (DateTime d in dates)
                {
                    graph.Series.Add(new DataValue(dates.IndexOf(d), d.ToShortDateString()));
                    stats.AddStatistic(d, 0, true);
                    stats.AddStatistic(d, 0, false);
                }

                foreach (BuildHistoryDef def in history)
                {
                    if (!def.BuildRunning)
                    {
                        stats.IncrementStatistic(def.RunStart.Date, def.RunStatus);
                    }
                }
                // The handler captures the date list, so each day's count gets the same index that
                // its series entry uses.
                CreateGraphs(graph, stats, (KeyValuePair<DateTime, int> value) => new DataValue(dates.IndexOf(value.Key), value.Value.ToString()));
            }
            return graph;
        }

        private GraphData GetWeekGraph(string projectName, BuildHistoryDef[] history)
        {
            GraphData graph = new GraphData();

            ProjectStatisticsData<int> stats = new ProjectStatisticsData<int>();

            //There are only ever a maximum of 53 weeks in a year so add all those first
            for (int i = 0; i < 53; i++)
            {
                // Series ids run from 0 to 52 and their labels from 1 to 53.
                graph.Series.Add(new DataValue(i, Convert.ToString(i + 1)));
                stats.AddStatistic(i, 0, true);
                stats.AddStatistic(i, 0, false);
            }

            foreach (BuildHistoryDef def in history)
            {
                if (!def.BuildRunning)
                {
                    // GetWeek returns 1 to 53, so subtracting one matches the seeded ids.
                    int week = GetWeek(def.RunStart);
                    stats.IncrementStatistic(week - 1, def.RunStatus);
                }
            }
            CreateGraphs(graph, stats, s_appendWeekValue);

            return graph;
        }

        private GraphData GetMonthGraph(string projectName, BuildHistoryDef[] history)
        {
            GraphData graph = new GraphData();

            ProjectStatisticsData<MonthOfYear> stats = new ProjectStatisticsData<MonthOfYear>();
            // Months are seeded from January as 0 to December as 11.
            foreach (MonthOfYear day in Enum.GetValues(typeof(MonthOfYear)))
            {
                graph.Series.Add(new DataValue((int)day, Enum.GetName(typeof(MonthOfYear), day)));
                stats.AddStatistic(day, 0, true);
                stats.AddStatistic(day, 0, false);
            }

            // Builds from different years fall into the same month bucket, just as the hour,
            // weekday and week buckets pool across dates.
            foreach (BuildHistoryDef def in history)
            {
                if (!def.BuildRunning)
                {
                    // DateTime.Month runs from 1 to 12, so a March date (3) maps to enum value 2,
                    // which is March.
                    MonthOfYear month = (MonthOfYear)def.RunStart.Month - 1;
                    stats.IncrementStatistic(month, def.RunStatus);
                }
            }
            CreateGraphs(graph, stats, s_appendMonthValue);

            return graph;
        }


        /// <summary>
        /// Builds a green success graph with id 0 and a red failure graph with id 1, both on the
        /// left axis, with one value per seeded bucket supplied by the handler.
        /// </summary>
        private void CreateGraphs<T>(GraphData data, ProjectStatisticsData<T> stats, AppendGraphValueHandler<T> appendHandler)
        {
            Graph successfulBuildsGraph = new Graph();
            successfulBuildsGraph.Axis = "left";
            successfulBuildsGraph.BalloonText = "{value} succeeded";
            successfulBuildsGraph.BulletSize = 2;
            successfulBuildsGraph.Color = "#339933";
            successfulBuildsGraph.Id = 0;
            successfulBuildsGraph.Title = "Successful Builds";
            // Each value's id comes from the handler's mapping of the bucket key, not from its
            // position in this loop.
            foreach (KeyValuePair<T, Int32> pair in stats.SuccessfulBuilds)
            {
                successfulBuildsGraph.Values.Add(appendHandler(pair));
            }

            Graph failedBuildsGraph = new Graph();
            failedBuildsGraph.Axis = "left";
            failedBuildsGraph.BalloonText = "{value} failed";
            failedBuildsGraph.BulletSize = 2;
            failedBuildsGraph.Color = "#CC3333";
            failedBuildsGraph.Id = 1;
            failedBuildsGraph.Title = "Failed Builds";
            foreach (KeyValuePair<T, Int32> pair in stats.FailedBuilds)
            {
                failedBuildsGraph.Values.Add(appendHandler(pair));
            }

            data.Graphs.Add(successfulBuildsGraph);
            data.Graphs.Add(failedBuildsGraph);
        }

        private int GetWeek(DateTime date)
        {
            // Counts seven-day blocks from January 1 rather than calendar weeks. Days 1 to 7 are
            // week 1 and day 8 is week 2; day 365 gives 52.14, which rounds up to 53, and so does
            // day 366.
            int day = date.DayOfYear;
            // The decimal cast avoids integer division, which would truncate before Math.Ceiling
            // could round up.
            return (int)Math.Ceiling((decimal)day / 7);
        }
        #endregion
    }
}
