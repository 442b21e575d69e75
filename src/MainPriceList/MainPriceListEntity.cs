/*
 * Holds a tenant-scoped price list with a code, name, note and active flag, plus an append-only
 * list of log records. Outside code builds instances only through Create, since both constructors
 * are private. Changes go through internal setters and methods, so only code in the same assembly
 * can toggle the flag or add logs.
 */
using gardenor.lims.adminpanel.Args.MainPriceList;

using System;
using System.Collections.Generic;

using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.MainPriceList
{
    public class MainPriceListEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
    {
        public Guid? TenantId { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }
        public string Note { get; internal set; }
        public bool ActiveStatus { get; internal set; }

        /// <summary>
        /// Backing list for MainPriceListLogs. The public view is read-only, so entries can only
        /// enter through AddMainPriceListLog.
        /// </summary>
        private readonly List<MainPriceListLogValueObject> mainPriceListLogs = new List<MainPriceListLogValueObject>();
        public IReadOnlyCollection<MainPriceListLogValueObject> MainPriceListLogs => mainPriceListLogs;

        #region CONSTRUCTOR
        private MainPriceListEntity()
        {
        }
        private MainPriceListEntity(Guid id) : base(id)
        {
        }
        #endregion CONSTRUCTOR

        #region METHODS

        public static MainPriceListEntity Create(CreateMainPriceListArgs args)
        {
            // CreationTime is stamped with local DateTime.Now here rather than taken from the
            // args.
            return new MainPriceListEntity(args.Id)
            {
                Code = args.Code,
                Name = args.Name,
                Note=args.Note,
                ActiveStatus = args.ActiveStatus,
                CreationTime = DateTime.Now
            };
        }

        internal void AddMainPriceListLog(MainPriceListLogValueObject mainPriceListLog)
        {
            // Appends without checking for null or duplicates, so the same log can appear twice.
            mainPriceListLogs.Add(mainPriceListLog);
        }

        internal void Deactivate()
        {
            ActiveStatus = false;
        }

        internal void Activate()
        {
            ActiveStatus = true;
        }

        #endregion METHODS
    }
}
