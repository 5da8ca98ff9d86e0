using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Boot services: connects the offer wall and keeps the cloud copy of the save while the player
/// is signed in to the game services.
/// </summary>
public class GamePreloader : MonoBehaviour
{
	public static GamePreloader Instance;
	public static bool TapjoyLoaded;
	/// <summary>The cloud save, encrypted like the local one; read by mGUI.LoadSettings.</summary>
	public string Data = "";
	/// <summary>True once the cloud save has been fetched for the signed-in player.</summary>
	public bool synced;

	void Awake()
	{
		Instance = this;
		if (IsAuthed())
		{
			Data = NPBinding.GameServices.CloudData;
			synced = true;
		}
	}

	/// <summary>
	/// The SDK connects after the scene's Awake calls (TapjoyUnityInit installs the binding
	/// there), and reports back once every Start has run.
	/// </summary>
	void Start()
	{
		StartCoroutine(ConnectTapjoy());
	}

	IEnumerator ConnectTapjoy()
	{
		yield return null;
		TapjoyUnity.Tapjoy.Connect();
		TapjoyLoaded = true;
		if (mGUI.Instance != null)
		{
			mGUI.Instance.TapjoyLoaded();
		}
	}

	public bool IsAuthed()
	{
		return NPBinding.GameServices.LocalUserAuthenticated;
	}

	public void SaveState(string data)
	{
		if (IsAuthed())
		{
			NPBinding.GameServices.CloudData = data;
		}
	}

	public void SignIn(bool interactive)
	{
		NPBinding.GameServices.Authenticate(success =>
		{
			if (success)
			{
				Data = NPBinding.GameServices.CloudData;
				synced = true;
			}
		});
	}

	public void SignOut()
	{
		NPBinding.GameServices.SignOut();
		synced = false;
	}
}
