/*
 * A persistent singleton that holds the ad order lists AdsManager reads on every show. Both lists
 * default to {"1","0"} and are replaced from the Realtime Database node game_config/android, keys
 * step_show_ads and step_show_gift, each a comma-separated string. After a dependency check, it
 * reads the node once and then subscribes to ValueChanged for live updates. Every update assigns a
 * whole new array instead of editing the current one. It also quits the app on Escape.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;

public class FirebaseManager : Singleton<FirebaseManager>
{
	[HideInInspector]
	public string[] arrStringFull = new string[]
	{
		"1",
		"0"
	};

	[HideInInspector]
	public string[] arrStringReward = new string[]
	{
		"1",
		"0"
	};

	private string nodeConfig = "game_config";

	private string nodePlatform = "android";

	private string keyFull = "step_show_ads";

	private string keyReward = "step_show_gift";

	private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

	private void Awake()
	{
		if (Singleton<FirebaseManager>.instance == null)
		{
			Singleton<FirebaseManager>.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		else if (Singleton<FirebaseManager>.instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		this.CallAfterSecond();
	}

	private void CallAfterSecond()
	{
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(delegate(Task<DependencyStatus> task)
		{
			// This continuation runs when the dependency check finishes. Any status other than
			// Available keeps the built-in {"1","0"} orders.
			this.dependencyStatus = task.Result;
			if (this.dependencyStatus == DependencyStatus.Available)
			{
				this.InitializeFirebaseDatabase();
			}
			else
			{
				this.arrStringFull = new string[]
				{
					"1",
					"0"
				};
				this.arrStringReward = new string[]
				{
					"1",
					"0"
				};
			}
		});
	}

	private void Update()
	{
		// On Android, Unity reports the back button as Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	private void InitializeFirebaseDatabase()
	{
		FirebaseApp defaultInstance = FirebaseApp.DefaultInstance;
		// The configured URL is set first, then replaced by the URL from the app options whenever
		// those options supply one.
		defaultInstance.SetEditorDatabaseUrl(Config.FIREBASE_URL);
		if (defaultInstance.Options.DatabaseUrl != null)
		{
			defaultInstance.SetEditorDatabaseUrl(defaultInstance.Options.DatabaseUrl);
		}
		FirebaseDatabase.DefaultInstance.GetReference(this.nodeConfig).Child(this.nodePlatform).GetValueAsync().ContinueWith(delegate(Task<DataSnapshot> task)
		{
			if (task.IsFaulted)
			{
				this.arrStringFull = new string[]
				{
					"1",
					"0"
				};
				this.arrStringReward = new string[]
				{
					"1",
					"0"
				};
			}
			else if (task.IsCompleted)
			{
				DataSnapshot result = task.Result;
				// The node must be an object holding both keys. A missing key throws inside the
				// continuation; the full list may already have changed while the reward list keeps
				// its old value.
				Dictionary<string, object> dictionary = (Dictionary<string, object>)result.Value;
				// Split does no trimming: "2,0,1" becomes {"2","0","1"}, while "1, 0" yields " 0",
				// which matches no network code.
				this.arrStringFull = dictionary[this.keyFull].ToString().Split(new char[]
				{
					','
				});
				this.arrStringReward = dictionary[this.keyReward].ToString().Split(new char[]
				{
					','
				});
			}
		});
		FirebaseDatabase.DefaultInstance.GetReference(this.nodeConfig).Child(this.nodePlatform).ValueChanged += this.HandleValueChanged;
	}

	private void HandleValueChanged(object sender, ValueChangedEventArgs args)
	{
		// Errors are ignored, so the lists keep their last values.
		if (args.DatabaseError != null)
		{
			return;
		}
		DataSnapshot snapshot = args.Snapshot;
		Dictionary<string, object> dictionary = (Dictionary<string, object>)snapshot.Value;
		this.arrStringFull = dictionary[this.keyFull].ToString().Split(new char[]
		{
			','
		});
		this.arrStringReward = dictionary[this.keyReward].ToString().Split(new char[]
		{
			','
		});
	}
}
