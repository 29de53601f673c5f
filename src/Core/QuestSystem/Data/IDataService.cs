/*
 * Loads quest configurations and quest givers into read-only collections through out parameters,
 * and takes a completion callback.
 */
using System;
using System.Collections.ObjectModel;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem.Data
{
    public interface IDataService
    {
        void Load(out ReadOnlyCollection<QuestConfig> configurationList, out ReadOnlyCollection<QuestGiverConfig> questGivers, Action completeCallback);
    }
}
