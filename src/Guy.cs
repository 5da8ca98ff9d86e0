using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Guy : Logic
{
	public Animator animator;
	public float attackCooldown;
	public bool blockAura;
	public AnimationCurve CanonCurve;
	public bool crushResistant;
	public float Damage;
	public float damageReduction;
	public bool deathRayResistant;
	public bool destroyFireball;
	public bool destroyIceShard;
	public bool destroyThunders;
	public bool dontAttack;
	public bool dontMove;
	public float earlyAttack;
	public GameObject Explosion;
	public bool fireballResistant;
	public bool flameResistant;
	public float flamesDuration;
	public float flamesPower;
	public bool flying;
	public float flyTimeFactor;
	public float forcedSpeed;
	public float freeze;
	public float freezeTimer;
	public SimpleProgressBar FrozenBar;
	public bool getBack;
	public bool GuardOnly;
	public float heightSpeed;
	public SimpleProgressBar HPBar;
	public bool iceResistant;
	public int id;
	public bool isAlive;
	public DistanceJoint2D joint;
	public float lifeFloat;
	public float maxLife;
	public GameObject missle;
	public GameObject MissleSlot;
	public bool missleToRelease;
	public GameObject mount;
	public float originalHeight;
	public bool ProtectFromFireballs;
	public string reason;
	public Dictionary<string, Dictionary<int, Guy>> riders;
	public string slot;
	public GameObject Smoke;
	public bool specialAttack;
	public float speed;
	public int thunderPiriorty;
	public bool thunderResistant;
	public float timer;
	public bool TreatAsKill;
	public bool UseDieCoroutine;
	public bool waitWithAttack;
	public bool warmedThisFrame;
	public float warmth;
	public bool white;
	public float xTargetPosition;
	public float xWaspTargetPosition;
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) { return default; }
	public virtual void Attack() { }
	public virtual void AuraBroken(ClericAura aura) { }
	public void Colorize(Color color) { }
	public void DestroyKill() { }
	public void Detach() { }
	public void DetachGuys() { }
	public virtual void Die() { }
	public virtual void DirectImpact(Vector3 pos, float fireballFlames, bool big) { }
	public void DisableCollider() { }
	public void DropDown(Transform part, float angle) { }
	public void DropDown(Transform part, Transform pivot, float angle) { }
	public virtual void Electify(int id, bool force) { }
	public void EnableCollider() { }
	public virtual void Explode(float distance, float damage, bool force) { }
	public virtual void ExplodeIce(Vector3 dir, bool force) { }
	public virtual void ExplodeInAllDirections(float distance, bool force = false, bool oneSound = false) { }
	public void ForceNiceDeath() { }
	public void GenerateFlame(Vector2 pos) { }
	public void GenerateFlameWithSmallExplosion(Vector2 pos) { }
	public static Guy GetGuy(int id) { return default; }
	public Guy GetWaspRider() { return default; }
	public bool IsOnScreen() { return default; }
	public void LateUpdate() { }
	public virtual void MeleeAttack() { }
	public virtual int OnGuyConnected(Guy guy, string slot) { return default; }
	public virtual void OnGuyDisconnected(Guy guy, string slot, int index) { }
	public virtual void OnSpellCasted(Vector3 pos) { }
	public virtual void ProcessFlame() { }
	protected virtual void ProcessMove() { }
	public virtual void ReinitVariables(GameObject obj) { }
	protected virtual void ReleaseMissle() { }
	protected virtual void ReleaseMissleInternal(int head) { }
	protected virtual void ReleaseMount() { }
	public void RemoveAura(bool block) { }
	protected virtual IEnumerator Shock() { yield break; }
	public virtual void Slow(bool direct) { }
	public void SlowDown() { }
	public void UnmountTower() { }
	public void Update() { }
	public virtual bool WarmUp(float time, Vector2 pos) { return default; }
	public void WarmUpFlame(float power, float duration) { }
	protected virtual IEnumerator AuraRegeneration() { yield break; }
}
