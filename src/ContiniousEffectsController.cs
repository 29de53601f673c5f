/*
 * Keeps a registry of running SimpleEndlessEffect assets. Each Update call advances every effect
 * and retires those whose IsComplete is true. Effects register themselves through ApplyTo, which
 * calls AddEffect, and listeners learn of adds, completions and removals through the three Action
 * fields. Completed effects are collected during the pass and removed only after it.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Reusable.Scriptable.Powerups;
using UnityEngine;

public class ContiniousEffectsController : ScriptableSingleton<ContiniousEffectsController> {
	public Action<SimpleEndlessEffect> OnAddEffect;
	public Action<SimpleEndlessEffect> OnRemoveEffect;
	public Action<SimpleEndlessEffect> OnCompleteEffect;

	/// <summary>
	/// Holds at most one entry per Unity instance ID; AddEffect enforces this.
	/// </summary>
	private List<SimpleEndlessEffect> _effects = new List<SimpleEndlessEffect>();
	private List<SimpleEndlessEffect> _listToRemove = new List<SimpleEndlessEffect>();


	public void AddEffect(SimpleEndlessEffect effect) {
		if (!IsAlreadyAdded(effect, effect.GetInstanceID())) {
			_effects.Add(effect);
			RaiseOnAddEffect(effect);
		}
	}

	public void RemoveEffect(SimpleEndlessEffect effect) {
		_effects.Remove(effect);
		RaiseOnRemoveEffect(effect);
	}

	public List<SimpleEndlessEffect> GetEffects(int instanceID) {
		var effects = new List<SimpleEndlessEffect>();

		foreach (var effect in _effects) {
			if (effect.GetInstanceID() == instanceID) {
				effects.Add(effect);
			}
		}
		return effects;
	}

	private void RemoveCompletedEffects() {
		if (_listToRemove.Count == 0) {
			return;
		}

		foreach (var effect in _listToRemove) {
			RemoveEffect(effect);
		}
		_listToRemove.Clear();
	}


	public bool IsAlreadyAdded(SimpleEndlessEffect effectType, int instanceID) {
		return _effects.Exists(eff => eff.GetInstanceID() == instanceID);
	}

	public void Update() {
		UpdateEffects();
	}

	private void UpdateEffects() {
		// Removal waits for RemoveCompletedEffects because removing inside this indexed loop would
		// shift later items down and skip one. A finished effect receives Exit, then
		// OnCompleteEffect, then OnRemoveEffect.
		for (var i = 0; i < _effects.Count; i++) {
			_effects[i].Execute();
			if (_effects[i].IsComplete) {
				_effects[i].Exit();
				RaiseOnCompleteEffect(_effects[i]);
				_listToRemove.Add(_effects[i]);
			}
		}

		RemoveCompletedEffects();
	}

	private void RaiseOnAddEffect(SimpleEndlessEffect effect) {
		if (OnAddEffect != null) {
			OnAddEffect(effect);
		}
	}

	private void RaiseOnRemoveEffect(SimpleEndlessEffect effect) {
		if (OnRemoveEffect != null) {
			OnRemoveEffect(effect);
		}
	}

	private void RaiseOnCompleteEffect(SimpleEndlessEffect effect) {
		if (OnCompleteEffect != null) {
			OnCompleteEffect(effect);
		}
	}
}
