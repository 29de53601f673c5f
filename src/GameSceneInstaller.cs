/*
 * Zenject installer for the game scene. It binds one eagerly created EventAggregator and declares
 * five signal types. Only when _installSave is ticked in the inspector does it also bind the save
 * observer.
 */
using UnityEngine;
using Zenject;
using SaveSystem.Observers;
using System;
using Zenject;

public class GameSceneInstaller : MonoInstaller<GameSceneInstaller>
{
    [SerializeField]
    private bool _installSave;

    public override void InstallBindings()
    {
        Container.Bind<EventAggregator>().AsSingle().NonLazy();

        InstallEvents();

        if (_installSave)
        {
            InstallSaveObservers();
        }
    }

    private void InstallEvents()
    {
        Container.DeclareSignal<CraftSignal>();
        Container.DeclareSignal<PlayerSignal>();
        Container.DeclareSignal<EventAggregatorSignal>();
        Container.DeclareSignal<InventorySignal>();
        Container.DeclareSignal<AttackSignal>();
    }

    private void InstallSaveObservers()
    {
        Container.Bind<EventAggregatorObserver>().AsSingle().NonLazy();
        // Binding the observer again under IDisposable lets Zenject's disposal handling call
        // Dispose on it when the container is torn down.
        Container.Bind<IDisposable>().To<EventAggregatorObserver>().AsSingle().NonLazy();
    }
}
