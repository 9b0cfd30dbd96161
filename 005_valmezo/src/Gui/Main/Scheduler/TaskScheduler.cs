/*
 * Polls for scheduled batch tasks through one lazily created instance. Each tick passes
 * MigrationManager the window from the previous check time up to the timer's signal time. Start
 * sets where the first window begins.
 */
using System;
using System.Timers;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedCore.Esx;

namespace Dravelin.Valmezo.Client.Gui.Main.Scheduler {
    class TaskScheduler {
        private static TaskScheduler current;
        private Timer timer;
        private DateTime prevCheckDateTime = DateTime.MinValue;

        #region Конструктор, свойства, методы
        private TaskScheduler()
        {
            timer = new Timer(1000);
            // With AutoReset off, the timer fires once per Start, so a slow check cannot overlap
            // the next tick.
            timer.AutoReset = false;
            timer.Elapsed += CheckTasks;
            prevCheckDateTime = DateTime.Now;
        }

        /// <summary>
        /// Текущий экземпляр TaskScheduler
        /// </summary>
        public static TaskScheduler Current
        {
            get
            {
                if (current == null)
                {
                    current = new TaskScheduler();
                }
                return current;
            }
        }

        public void Start(DateTime startDateTime)
        {
            prevCheckDateTime = startDateTime;
            timer.Start();
        }
        #endregion

        #region Основные методы
        private void CheckTasks(object sender, ElapsedEventArgs e)
        {
            DateTime curDateTime = e.SignalTime;
            try
            {
                MigrationManager.Current.StartBatchTasksByScheduler(prevCheckDateTime,curDateTime);
            }
            finally
            {
                // In finally, the window advances and polling resumes even if starting tasks
                // throws. For example, after a signal at 10:00:05, the next window starts at
                // 10:00:05.
                prevCheckDateTime = curDateTime;
                timer.Start();
            }
        }
        #endregion
    }
}
