/*
 * Base for save observers. The constructor hooks the derived handlers to SaveController's static
 * save and load events, and Dispose unhooks them. Derived classes supply the storage key and move
 * snapshots to and from game state.
 */
using System;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Base class for observers
    /// </summary>
    public abstract class AbstractObserver:IDisposable
    {
        protected abstract string SAVE_KEY { get; }

        protected abstract void OnSaveHandler(int saveID);
        protected abstract void OnLoadHandler();
        protected abstract void ApplySnapshot();
       
        protected AbstractObserver()
        {
            SaveController.onSaveID += OnSaveHandler;
            SaveController.onLoad += OnLoadHandler;
        }

        public void Dispose()
        {
            SaveController.onSaveID -= OnSaveHandler;
            SaveController.onLoad -= OnLoadHandler;
        }
    }

    /// <summary>
    /// Base class for snapshots
    /// </summary>
    public abstract class AbstractSnapshot
    {
        /// <summary>
        /// Derived observers write this text under their SAVE_KEY.
        /// </summary>
        public abstract string GetData();
    }
}
