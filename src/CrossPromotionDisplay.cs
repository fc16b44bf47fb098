/*
 * Initializes the cross-promotion plugin during startup and reports completion immediately.
 */
using System;
using GPN;
using UnityEngine;
using ZenteNix.Sudoku;

public class CrossPromotionDisplay : MonoBehaviour, IStartupInitializable {

	[SerializeField]
	private CrossPromotionPluginAdmob plugin;

	[SerializeField]
	private float refetchDelay;

	private float preInterstitialTimeScale;

	/// <summary>
	/// Subscribes an empty handler so Initialized is never null when Initialize invokes it.
	/// </summary>
	public CrossPromotionDisplay() {
		Initialized += _ => {};
	}

	public bool InterstitialAvailable { get; private set; }

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
		plugin.Init();
		Initialized(this);
	}
}
