// Stand-in for the game's API (namespace Mafi.Core.Population.Edicts): edicts and how they switch on and off.
using System;
using Mafi.Core.Buildings.Offices;
using Mafi.Core.Prototypes;
using Mafi.Core.Simulation;
using Mafi.Serialization;

namespace Mafi.Core.Population.Edicts
{
    public sealed class EdictCategoryProto : Proto
    {
        public EdictCategoryProto(ID id, Str strings)
            : base(id, strings)
        {
        }
    }

    public sealed class EdictProto : Proto
    {
        public sealed class Gfx
        {
            public string IconPath { get; }

            public Gfx(string iconPath)
            {
                IconPath = iconPath;
            }
        }

        public EdictCategoryProto Category { get; }

        public Upoints MonthlyUpointsCost { get; }

        /// <summary>The Edict class that the game creates when the player switches this edict on.</summary>
        public Type EdictType { get; }

        public Gfx Graphics { get; }

        public EdictProto(ID id, Str strings, EdictCategoryProto category, Upoints monthlyUpointsCost, Type edictType, Gfx graphics, bool flag)
            : base(id, strings)
        {
            Category = category;
            MonthlyUpointsCost = monthlyUpointsCost;
            EdictType = edictType;
            Graphics = graphics;
        }
    }

    /// <summary>
    /// The base of an edict. The game creates it with its proto, the UpointsManager, the calendar,
    /// the CaptainOfficeManager and the PropsDb, and switches it on and off.
    /// </summary>
    public abstract class Edict
    {
        public struct EdictEnableCheckResult
        {
            public bool CanBeEnabled;
            public string Explanation;
        }

        public EdictProto Prototype { get; private set; }

        public bool IsActive { get; private set; }

        protected Edict(EdictProto edictProto, UpointsManager upointsManager, ICalendar calendar, CaptainOfficeManager captainOfficeManager)
        {
            Prototype = edictProto;
        }

        /// <summary>Switches the edict on where CanBeEnabledInternal allows; otherwise gives its explanation.</summary>
        public bool TryActivate(out string explanation)
        {
            EdictEnableCheckResult check = CanBeEnabledInternal();
            explanation = check.Explanation;
            if (!check.CanBeEnabled)
                return false;
            if (!IsActive)
            {
                IsActive = true;
                OnActiveChanged(true);
            }
            return true;
        }

        public void Deactivate()
        {
            if (!IsActive)
                return;
            IsActive = false;
            OnActiveChanged(false);
        }

        /// <summary>At a new month, an active edict stays on only while CanReactivateForNewMonth allows.</summary>
        public bool OnNewMonth(out string reasonForNotActive)
        {
            reasonForNotActive = "";
            if (!IsActive)
                return false;
            if (CanReactivateForNewMonth(out reasonForNotActive))
                return true;
            Deactivate();
            return false;
        }

        protected abstract bool CanReactivateForNewMonth(out string reasonForNotActive);

        protected abstract EdictEnableCheckResult CanBeEnabledInternal();

        protected abstract void OnActiveChanged(bool isActiveNow);

        protected virtual void SerializeData(BlobWriter writer)
        {
            writer.WriteGeneric(Prototype);
            writer.WriteInt(IsActive ? 1 : 0);
        }

        protected virtual void DeserializeData(BlobReader reader)
        {
            Prototype = reader.ReadGenericAs<EdictProto>();
            IsActive = reader.ReadInt() != 0;
        }
    }
}
