using System;
using ZenteNix.Sudoku;

/// <summary>
/// One step of startup: Initialize starts it, and it raises Initialized when done.
/// </summary>
public interface IStartupInitializable {

	Action<IStartupInitializable> Initialized { get; set; }

	void Initialize(StartupController startupController);
}
