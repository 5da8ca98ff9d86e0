using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class mAudioManager : MonoBehaviour
{
	public enum MusicType {
		Cutscene,
		endOfRound,
		endOfRoundLost,
		menu,
	}
	public static mAudioManager Instance;
	public void DeathSound(int index) { }
	public void DragonShot(int index) { }
	public void FadeInMusic() { }
	public void FadeInSound() { }
	public void FadeOutMusic() { }
	public void FadeOutSound() { }
	public int Flames() { return default; }
	public AudioSource GetSound(int soundId) { return default; }
	public void PlayDragon(int index) { }
	public void PlayGui(int index) { }
	public int PlayVar(int index) { return default; }
	public void RollingLoopEnable(bool enable) { }
	public void SetMusicType(mAudioManager.MusicType type) { }
	public void ShieldLoopEnable(bool enable) { }
	public void ShipLoopEnable(bool enable) { }
	public void Sparks() { }
	public void Stop(int soundId) { }
	public void WeaponAttack(int index) { }
}
