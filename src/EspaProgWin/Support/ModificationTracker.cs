/*
 * Keeps one application-wide "modified" flag and raises ModifiedChanged only when the flag
 * actually flips, so repeated SetModified or ClearModified calls stay silent.
 * ModificationTrackerImpl holds the state, and the static ModificationTracker forwards every call
 * and event subscription to the single Singleton instance, so all callers share one flag.
 */
using System;
using static Sylelia.Utils;

namespace EspaProgWin.Support
{
    public class ModificationTrackerImpl
    {
        private bool m_isModified = false;

        public event EventHandler ModifiedChanged;

        protected void OnModifiedChanged()
        {
            // Handlers receive the shared ModificationTrackerImpl instance as sender, also when
            // they subscribed through the static ModificationTracker event.
            if (ModifiedChanged != null)
                ModifiedChanged(this, EventArgs.Empty);
        }

        public bool IsModified()
        {
            return m_isModified;
        }

        public void SetModified()
        {
            if (!m_isModified)
            {
                m_isModified = true;
                OnModifiedChanged();
            }
        }

        public void ClearModified()
        {
            if (m_isModified)
            {
                m_isModified = false;
                OnModifiedChanged();
            }
        }
    }

    public class ModificationTracker : Singleton<ModificationTrackerImpl>
    {
        public static event EventHandler ModifiedChanged
        {
            add { Singleton<ModificationTrackerImpl>.Instance.ModifiedChanged += value; }
            remove { Singleton<ModificationTrackerImpl>.Instance.ModifiedChanged -= value; }
        }

        public static bool IsModified()
        {
            return Singleton<ModificationTrackerImpl>.Instance.IsModified();
        }

        public static void SetModified()
        {
            Singleton<ModificationTrackerImpl>.Instance.SetModified();
        }

        public static void ClearModified()
        {
            Singleton<ModificationTrackerImpl>.Instance.ClearModified();
        }
    }
}
