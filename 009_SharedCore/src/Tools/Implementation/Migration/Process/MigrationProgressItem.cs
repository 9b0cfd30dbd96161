/*
 * Tracks the progress of one migration step, identified by an enum value fixed at construction, as
 * a status, a percentage and free-text info. Status and Percentage are coupled: setting the status
 * to Succeeded raises the percentage to 100, and raising the percentage to exactly 100 sets the
 * status to Succeeded. Once the status is Succeeded, Failed or Stopped, further status writes are
 * ignored, and the percentage only ever moves upward.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    #region

    using System;

    #endregion

    [Serializable]
    public class MigrationProgressItem
    {
        #region Static Fields

        /// <summary>
        /// The max percentage.
        /// </summary>
        private static readonly float maxPercentage = 100f;

        #endregion

        #region Fields

        /// <summary>
        /// Only stored and returned through SeparateImageMode; nothing else in this class reads it.
        /// </summary>
        private bool separateImageMode = false;

        /// <summary>
        ///     The state.
        /// </summary>
        private Enum state;

        /// <summary>
        ///     The status.
        /// </summary>
        private MigrationProgressItemStatus status;

        /// <summary>
        ///     The percentage.
        /// </summary>
        private float percentage;

        /// <summary>
        ///     The info.
        /// </summary>
        private string info = string.Empty;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MigrationProgressItem"/>. 
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        public MigrationProgressItem(Enum state)
        {
            // State has no setter, so the step this item describes cannot change after
            // construction.
            this.state = state;
        }

        #endregion

        public bool SeparateImageMode
        {
            get
            {
                return separateImageMode;
            }
            set
            {
                separateImageMode = value;
            }
        }

        #region Properties

        /// <summary>
        ///     Gets MaxPercentage.
        /// </summary>
        public static float MaxPercentage
        {
            get
            {
                return maxPercentage;
            }
        }

        /// <summary>
        ///     Gets State.
        /// </summary>
        public Enum State
        {
            get
            {
                return this.state;
            }
        }

        /// <summary>
        ///     Gets or sets Status.
        /// </summary>
        public MigrationProgressItemStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                // Succeeded, Failed and Stopped are terminal: once the status holds one of them,
                // any later assignment is silently dropped.
                if (this.status != MigrationProgressItemStatus.Succeeded
                    && this.status != MigrationProgressItemStatus.Failed
                    && this.status != MigrationProgressItemStatus.Stopped)
                {
                    this.status = value;
                    // Completing through the status also completes the percentage, so readers of
                    // Percentage see 100 for a succeeded item.
                    if (this.status == MigrationProgressItemStatus.Succeeded)
                    {
                        this.percentage = MaxPercentage;
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets Percentage.
        /// </summary>
        public float Percentage
        {
            get
            {
                return this.percentage;
            }

            set
            {
                // Only an increase is accepted, and only while below the cap. From 40, setting 30
                // is ignored and 60 is stored. Once the percentage is 100, every later write is
                // ignored.
                if (this.percentage < MaxPercentage && value > this.percentage)
                {
                    this.percentage = value;
                    if (this.percentage == MaxPercentage)
                    {
                        // This writes the status field directly, so this assignment does not go
                        // through the terminal-status check in the Status setter.
                        this.status = MigrationProgressItemStatus.Succeeded;
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets Info.
        /// </summary>
        public string Info
        {
            get
            {
                return this.info;
            }

            set
            {
                this.info = value;
            }
        }
        #endregion
    }
}
