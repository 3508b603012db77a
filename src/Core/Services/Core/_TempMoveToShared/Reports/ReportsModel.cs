/*
 * Data shapes for journey and location reporting. ReportsModel forms a tree of locations, each
 * carrying journey statistics and child reports. SMBReportModel holds per-date sign-up counts and
 * derives an opt-in percentage. The remaining classes are flat id/name records and nested
 * location/journey lists.
 */
using Blazor.SubtleCrypto;
using Engage.Core.Data.Shared;
using Engage.Core.Services.Core._TempMoveToShared.Reports;


namespace Engage.Core.Services.Core._TempMoveToShared.Reports
{
    /// <summary>
    /// Recursive: each node's child reports are ReportsModel nodes of the same shape, giving a
    /// location hierarchy.
    /// </summary>
    public class ReportsModel : ReportsLocationBase
    {
        public ReportsJourneyOverviewStatisticsModel ReportsJourneyOverviewStatisticsModel { get; set; } = new ReportsJourneyOverviewStatisticsModel();
        public List<ReportsModel> ListChildReporots { get; set; } = new List<ReportsModel>();
    }

    #region base models

    public class ReportsJourneyOverviewStatisticsModel : ReportsJourneyBase
    {
        #region properties

        public int TotalOptInUsersCount { get; set; }

        public int TotalWatchedVideoUsersCount { get; set; }

        public int TotalAllWatchedViedoUsersCount { get; set; }

        public int TotalUserCount { get; set; }

        /// <summary>
        /// The percentage fields are plain stored integers; nothing here computes them from the
        /// counts above.
        /// </summary>
        public int TotalOptinPercent { get; set; }
        public int TotalAnyVideoWatchPercent { get; set; }
        public int TotalAllVideoWatchPercent { get; set; }
        public decimal AverageVideoWatchedRate { get; set; }

        #endregion
    }



    public class ReportsDataModel
    {
        public List<SMBReportModel> Data { get; set; } = new List<SMBReportModel>();
        public List<string> Dates { get; set; } = new List<string>();
        public List<DateTime> DateTimes { get; set; } = new List<DateTime>();
    }
    public class SMBReportModel
    {
        private int percentageOptInRate;
        #region properties
        public int PatientStartCount { get; set; }
        public int PatientOptinRateCount { get; set; }
        public int PushPortal { get; set; }
        public int RecipientSingupForm { get; set; }
        public int Integration { get; set; }
        public int KeywordIn { get; set; }
        public DateTime DatePart { get; set; }
        /// <summary>
        /// Whenever PatientStartCount is above zero, the getter recomputes the rate on every read,
        /// truncating toward zero, and overwrites any value that was set. Example: 3 opt-ins over 8
        /// starts gives 37.5, stored as 37. With zero or negative starts it returns 0.
        /// </summary>
        public int PercentageOptInRate
        {
            get
            {
                if (PatientStartCount > 0)
                {
                    // Assigning through the property setter stores the computed value in the
                    // backing field read below.
                    this.PercentageOptInRate = (int)((double)PatientOptinRateCount / PatientStartCount * 100);
                }

                else
                {
                    this.percentageOptInRate = 0;
                }
                return this.percentageOptInRate;
            }
            set
            {
                this.percentageOptInRate = value;
            }
        }

        #endregion
    }
    public class ReportsJourneyBase
    {
        #region properties

        public Guid JourneyId { get; set; }
        public string JourneyName { get; set; }


        #endregion
    }

    public class ReportsLocationBase
    {
        #region properties

        public Guid LocationId { get; set; }
        public string LocationName { get; set; }

        #endregion
    }

    /// <summary>
    /// Ids are kept as strings rather than Guids.
    /// </summary>
    public class ReportsJourneyModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string BusinessEntityId { get; set; }
        public string BusinessEntityName { get; set; }
    }

    /// <summary>
    /// The list properties have no initializer and stay null until assigned; ListChildLocation
    /// allows nesting to any depth.
    /// </summary>
    public class ReportsLocationModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<ReportsJourneyModel> ListReportJourneys { get; set; }
        public List<ReportsJourneyModel> ListDirectJourneys { get; set; }
        public List<ReportsLocationModel> ListChildLocation { get; set; }
    }
    #endregion
}
