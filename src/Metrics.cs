/*
 * Sends gameplay and screen events to Kontagent as custom events. The first field names the event
 * and the later fields become subtypes.
 */
using System;
using System.Collections.Generic;
using ZenteNix.Sudoku;

public static class Metrics {

	public static void ReportRoundStarted(Difficulty difficulty) {
		ReportGeneric(1, "gameplay", difficulty.ToString().ToLower(), "round", "started");
	}

	public static void ReportRoundComplete(Difficulty difficulty) {
		ReportGeneric(1, "gameplay", difficulty.ToString().ToLower(), "round", "completed");
	}

	public static void ReportHelpAccessed() {
		ReportGeneric(1, "screen", "help", "accessed");
	}

	/// <summary>
	/// An empty field list sends nothing, and fields after index 3 are dropped; (1, "screen",
	/// "help", "accessed") sends event "screen" with v=1, st1=help, st2=accessed.
	/// </summary>
	public static void ReportGeneric(int value, params string[] fields) {
		if (fields.Length > 0) {
			Dictionary<string, string> kvps = new Dictionary<string, string>();
			kvps["v"] = value.ToString();
			if (fields.Length > 1) kvps["st1"] = fields[1];
			if (fields.Length > 2) kvps["st2"] = fields[2];
			if (fields.Length > 3) kvps["st3"] = fields[3];
			KontagentBinding.customEvent(fields[0], kvps);
		}
	}
}
