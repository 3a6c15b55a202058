/*
 * Drives the puzzle scenes end to end. Each test boots the game, enters a level (often a small one
 * built by Custom), and plays it by simulated finger drags, hint taps or button taps. It then
 * asserts on the board, the counters, the popups and the saved records. Cells orders the puzzle's
 * cells row by row, so an index is y times width plus x; Drag, Flow and the level paths all name
 * cells that way, and Board turns that order into a one-line picture for comparison. Every test
 * calls World.NoErrors, and several call World.Restart to show that records survive it.
 */
using System;
using System.Linq;
using UnityEngine;
using Data;
using PriveLio;
using Xunit;

public class PuzzleTests
{
	// A finger drawn over the cells, as the start's `drag` sends it.
	static void Drag(PuzzleCtrl puzzle, params int[] path)
	{
		// Screen points come from the camera that renders the puzzle, so the finger lands on the
		// cells themselves. Running 0.1 s afterwards lets the scene handle the drag before the
		// caller asserts.
		Cell[] cells = Cells(puzzle);
		Camera cam = Scene.FindCameraForObject(puzzle.gameObject);
		Program.Drag(path.Select(i => (Vector2)cam.WorldToScreenPoint(cells[i].transform.position)));
		Engine.Run(0.1f);
	}

	/// <summary>
	/// Splits the comma-separated cell list and parses each entry, so "5,6,7" gives {5, 6, 7}; an
	/// empty entry makes int.Parse throw.
	/// </summary>
	static int[] Flow(Level level, int i) { return level.flows[i].path.Split(',').Select(int.Parse).ToArray(); }

	static void Solve(PuzzleCtrl puzzle, Level level)
	{
		// Draws each flow along its whole solution path in level order, one drag per flow, so a
		// clean solve costs flows.Length moves.
		for (int i = 0; i < level.flows.Length; i++)
			Drag(puzzle, Flow(level, i));
	}

	/// <summary>
	/// Sorting by y then x gives row-major order, so on a 5-wide board the cell at x 2, y 1 sits at
	/// index 7; every cell index in these tests relies on this.
	/// </summary>
	static Cell[] Cells(PuzzleCtrl puzzle) { return puzzle.GetComponentsInChildren(typeof(Cell)).Cast<Cell>().OrderBy(c => c.y).ThenBy(c => c.x).ToArray(); }

	// One char a cell, rows split by '/': the first flow on it (a, b, ...), '.' empty, '#' block.
	static string Board(PuzzleCtrl puzzle)
	{
		// A '/' goes before the first cell of each later row, so a 5x5 board gives 29 characters
		// and row r starts at r * (width + 1). The letter is 'a' plus the start hole's color index
		// in Const.FlowColors, so it follows the color.
		return string.Concat(Cells(puzzle).Select(c => (c.x == 0 && c.y > 0 ? "/" : "") + (c.type == Cell.eType.BLOCK ? '#'
			: c.startHole == null ? '.' : (char)('a' + Array.IndexOf(Const.FlowColors, c.startHole.color)))));
	}

	static Level Custom(int width, string types, params string[] flows)
	{
		// Height is the integer quotient of the type string's length by the width: 25 characters
		// at width 5 give 5 rows, and 36 at width 6 give 6.
		return new Level { width = width, height = types.Length / width, path = types, flows = flows.Select(f => new Level.Flow { path = f }).ToArray() };
	}

	static Root Data { get { return DataContainer<Root>.Data; } }

	// The play scene on a level of the first package (or on the given one).
	static PuzzleCtrl Play(Level level = null, string app = "drawlineclassic")
	{
		// Booting the named app sets the puzzle mode the data loads with, as RuleTests checks;
		// Enter then picks the level.
		World.BootToIntro(app);
		return Enter(level);
	}

	static PuzzleCtrl Enter(Level level = null)
	{
		// The first package is made current even when a Custom level is passed, and a null level
		// falls back to that package's first level.
		Data.currentPackage = Data.packageTables.packages[0];
		Data.currentLevel = level ?? Data.currentPackage.levelTables.levels[0];
		Scene.ChangeTo("PuzzlePlayScene");
		// The 0.1 s run lets the scene load before its puzzle controller is looked up.
		Engine.Run(0.1f);
		return World.Get<PuzzleCtrl>("PuzzlePlayScene/_puzzleCtrl");
	}

	/// <summary>
	/// 25 type characters make a 5x5 board, and the pictures asserted on it show no blocks.
	/// RowFlows gives each row one flow from its left cell to its right cell, and these show as a
	/// to e from the top.
	/// </summary>
	const string Rows = "0000000000000000000000000";
	static readonly string[] RowFlows = { "0,1,2,3,4", "5,6,7,8,9", "10,11,12,13,14", "15,16,17,18,19", "20,21,22,23,24" };

	[Fact]
	public void TutorialIsTwoPuzzlesSolvedByDraggingThenTheIntro()
	{
		World.Boot();
		Level[] levels = Data.packageTables.tutorialPackage.levelTables.levels;
		// Page n plays tutorial level n. Solving it closes the popup, and the next OK tap opens
		// the next page.
		for (int page = 0; page < 2; page++)
		{
			World.Tap("TutorialScene", "OnClickOK");
			Assert.Equal("TutorialPopup", Scene.CurrentPopupName());
			Assert.Equal(page == 0 ? "Excellent!" : "Perfect!", World.Get<tk2dTextMesh>("TutorialScene/name").text);
			PuzzleCtrl puzzle = World.Get<PuzzleCtrl>("TutorialPopup/puzzleCtrl");
			Solve(puzzle, levels[page]);
			Assert.False(Scene.IsPopupOpen());
		}
		Assert.Equal("Welcome to Draw Line Classic.", World.Get<tk2dTextMesh>("TutorialScene/description").text);
		World.Tap("TutorialScene", "OnClickOK");
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		// The intro still comes up after a restart, so the finished tutorial is kept.
		World.Restart();
		Assert.Equal("IntroScene", Scene.CurrentSceneName());

		// After another boot, Escape while the tutorial shows leads to the intro without its
		// popup.
		World.Boot();
		World.Tap("TutorialScene", "OnClickOK");
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		Assert.NotEqual("TutorialPopup", Scene.CurrentPopupName());
		World.NoErrors();
	}

	[Fact]
	public void PuzzlePlayClearsALevelByDragsAndMovesBetweenLevels()
	{
		PuzzleCtrl puzzle = Play();
		Level[] levels = Data.currentPackage.levelTables.levels;
		// Level 2 starts locked, and the counter reads 0 moves over the flow count.
		Assert.True(levels[1].record.locked);
		Assert.Equal("0/" + levels[0].flows.Length, World.Get<TextMesh>("TopPlayOverlay/moveOrFlowCount").text);

		// Solving in exactly flows.Length moves is perfect: best becomes that count, the next
		// level unlocks, and this level's three stars make the total 3.
		Solve(puzzle, levels[0]);
		Assert.Equal("ClearPopup", Scene.CurrentPopupName());
		Assert.Equal("Perfect!", World.Get<TextMesh>("ClearPopup/clearTitle").text);
		Assert.Equal(levels[0].flows.Length, levels[0].record.best);
		Assert.False(levels[1].record.locked);
		Assert.Equal(3, Data.GetTotalStars());

		World.Tap("ClearPopup", "OnClickNextLevel");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("2", World.Get<tk2dTextMesh>("TopPlayOverlay/level").text);
		// One drag on level 2 is one move, and reloading clears both the moves and the joined
		// flows.
		Drag(puzzle, Flow(Data.currentLevel, 0));
		Assert.Equal(1, puzzle.moveCount);
		World.Tap("PuzzlePlayScene", "OnClickReloadLevel");
		Assert.Equal(0, puzzle.moveCount);
		Assert.Equal(0, puzzle.CalcFlowCount());
		World.Tap("PuzzlePlayScene", "OnClickPrevLevel");
		Assert.Equal("1", World.Get<tk2dTextMesh>("TopPlayOverlay/level").text);
		Assert.Equal(levels[0], Data.currentLevel);
		World.NoErrors();
		// After the restart, the first package's best and its unlock are read back.
		World.Restart();
		Assert.Equal(levels[0].flows.Length, Data.packageTables.packages[0].levelTables.levels[0].record.best);
		Assert.False(Data.packageTables.packages[0].levelTables.levels[1].record.locked);
	}

	[Fact]
	public void TimeAttackCountsClearsUntilTheClockRunsOut()
	{
		World.BootToIntro();
		World.Tap("IntroScene", "OnClick_timeAttack", "IntroScene/scrollPage/playModes1");
		Assert.Equal("TimeAttackScene", Scene.CurrentSceneName());
		World.Tap("TutorialTimePopup", "OnClickClose");
		World.Tap("TimeAttackScene", "OnClick_ui_btnBoardSize");
		// btnBoards1 picks the 5x5 package, which the check after the restart reads as
		// trialPackages[1].
		World.Tap("BoardSizePopup", "OnClickBtnSizeItem", "BoardSizePopup/btnBoards1");
		Assert.Equal("5x5", Data.currentTimeAttackPacakge.name);
		Assert.Equal("5x5", World.Get<tk2dTextMesh>("TimeAttackScene/ui_btnBoardSize_textSize").text);

		World.Tap("TimeAttackScene", "OnBtnTimeAttackPlay", "TimeAttackScene/timeAttackRecordCtrls0/btn");
		TimeAttack timeAttack = Data.currentTimeAttackPacakge.currentTimeAttack;
		Assert.Equal(60, timeAttack.time);
		PuzzleCtrl puzzle = World.Get<PuzzleCtrl>("TimeAttackPlayScene/puzzleCtrl");
		// Each clear bumps the clear count and swaps in a new level. Engine.Step gives the scene
		// one frame for that before the checks.
		for (int i = 1; i <= 2; i++)
		{
			Level level = Data.currentTimeAttackLevel;
			Solve(puzzle, level);
			Engine.Step();
			Assert.Equal(i.ToString(), World.Get<TextMesh>("TopPlayOverlay/coverOrClearCount").text);
			Assert.NotSame(level, Data.currentTimeAttackLevel);
		}
		// Running the full 60 s exhausts the clock: the result popup reports the 2 clears as a new
		// high, and the puzzle locks against more drags.
		Engine.Run(60);
		Assert.Equal("TimeAttackPopup", Scene.CurrentPopupName());
		Assert.True(World.Find("TimeAttackPopup/newHighRecord").activeSelf);
		Assert.Equal("2", World.Get<TextMesh>("TimeAttackPopup/clearedPuzzleCount").text);
		Assert.True(puzzle.Lock);
		World.Restart();
		Assert.Equal(2, Data.packageTables.trialPackages[1].timeAttack[0].record.count);
		World.NoErrors();
	}

	[Fact]
	public void TimeAttackClockRestartsAndKeepsTheBestRecord()
	{
		World.BootToIntro();
		World.Tap("IntroScene", "OnClick_timeAttack", "IntroScene/scrollPage/playModes1");
		World.Tap("TutorialTimePopup", "OnClickClose");
		TimeAttack timeAttack = Data.currentTimeAttackPacakge.timeAttack[0];
		// A preset record of 1 means the run below, which makes no clears, shows no new high and
		// leaves the record at 1.
		timeAttack.record.count = 1;
		Data.currentTimeAttackPacakge.levelTables.levels = Data.currentTimeAttackPacakge.levelTables.levels.Take(1).ToArray();
		World.Tap("TimeAttackScene", "OnBtnTimeAttackPlay", "TimeAttackScene/timeAttackRecordCtrls0/btn");
		// After 51 of the 60 s the clock shows 9 s left and is no longer white; 10 more seconds
		// run it out.
		Engine.Run(51);
		TextMesh clock = World.Get<TextMesh>("TimeAttackPlayScene/timeText");
		Assert.Equal("00:00:09", clock.text);
		Assert.NotEqual(Color.white, clock.color);
		Engine.Run(10);
		Assert.Equal("TimeAttackPopup", Scene.CurrentPopupName());
		Assert.False(World.Find("TimeAttackPopup/newHighRecord").activeSelf);
		Assert.Equal(1, timeAttack.record.count);

		// Play again closes the popup, unlocks the puzzle and restarts the clock, so 30 s in it
		// shows 30 s left.
		World.Tap("TimeAttackPopup", "OnClick_btnPlayAgain");
		Assert.False(Scene.IsPopupOpen());
		Assert.False(World.Get<PuzzleCtrl>("TimeAttackPlayScene/puzzleCtrl").Lock);
		Engine.Run(30);
		Assert.Equal("00:00:30", clock.text);
		World.Tap("TopPlayOverlay", "OnClickBack");
		Assert.Equal("TimeAttackScene", Scene.CurrentSceneName());
		Assert.Equal("1", World.Get<tk2dTextMesh>("TimeAttackScene/timeAttackRecordCtrls0/textRecord").text);
		World.NoErrors();
	}

	[Fact]
	public void CuttingAnotherFlowWaitsForTheReleaseAndCanBeUndone()
	{
		PuzzleCtrl puzzle = Play(Custom(5, Rows, RowFlows));
		// b fills row 1. a is then drawn from 0 to 1, onto b's cell 6 and back to 1 in one drag,
		// and b stays whole because the drag left its cell before release.
		Drag(puzzle, 5, 6, 7, 8, 9);
		Drag(puzzle, 0, 1, 6, 1);
		Assert.Equal("aa.../bbbbb/...../...../.....", Board(puzzle));
		Assert.False(World.Find("PuzzlePlayScene/btnUndo").activeSelf);

		// Drawing a into 6 again and releasing there cuts b entirely. That leaves 4 of 25 cells
		// filled (16 %) and no flow joined, and the undo button appears.
		Drag(puzzle, 1, 6, 11);
		Assert.Equal("aa.../.a.../.a.../...../.....", Board(puzzle));
		Assert.Equal(16, (int)puzzle.CalcPipeRate());
		Assert.Equal(0, puzzle.CalcFlowCount());
		Assert.True(World.Find("PuzzlePlayScene/btnUndo").activeSelf);

		// Undo puts b back with its one joined flow and hides the button again.
		World.Tap("PuzzlePlayScene", "OnClickUndo");
		Assert.Equal("aa.../bbbbb/...../...../.....", Board(puzzle));
		Assert.Equal(1, puzzle.CalcFlowCount());
		Assert.False(World.Find("PuzzlePlayScene/btnUndo").activeSelf);
		World.NoErrors();
	}

	[Fact]
	public void DrawingBackTrimsAndATerminalStartsTheFlowOver()
	{
		PuzzleCtrl puzzle = Play(Custom(5, Rows, RowFlows));
		// From 0 the drag reaches 4 and returns to 2; stepping back over drawn cells trims them,
		// leaving 0 to 2.
		Drag(puzzle, 0, 4, 3, 2);
		Assert.Equal("aaa../...../...../...../.....", Board(puzzle));
		// Starting on a's cell 1 cuts a back to 0,1 and extends it from there down to 12.
		Drag(puzzle, 1, 6, 11, 12);
		Assert.Equal("aa.../.a.../.aa../...../.....", Board(puzzle));
		// Starting at the path's end and moving back trims a to 0, 1, 6.
		Drag(puzzle, 12, 11, 6);
		Assert.Equal("aa.../.a.../...../...../.....", Board(puzzle));
		// Starting at terminal 0 redraws a from scratch. Once the path reaches terminal 4 the flow
		// is joined, and the step on to 9 is not drawn.
		Drag(puzzle, 0, 1, 2, 3, 4, 9);
		Assert.Equal("aaaaa/...../...../...../.....", Board(puzzle));
		Assert.Equal(1, puzzle.CalcFlowCount());
		// Starting at the other terminal, 4, clears a and draws it anew from there. All these
		// drags were on flow a, so together they count as one move.
		Drag(puzzle, 4, 3);
		Assert.Equal("...aa/...../...../...../.....", Board(puzzle));
		Assert.Equal(1, puzzle.moveCount);
		World.NoErrors();
	}

	[Fact]
	public void BridgesBendsCrossesAndBlocksRouteTheFlows()
	{
		// bridge at 8, bend at 16, cross at 27, block at 31
		PuzzleCtrl puzzle = Play(Custom(6, "000000003000000040000000000200010000",
			"6,7,8,9,10", "2,8,14", "26,27,21", "33,27,28", "15,16,22"), "drawlinebridge");
		Cell[] cells = Cells(puzzle);
		// a crosses the bridge at 8 along row 1 and b crosses it down column 2, so cell 8 holds
		// both flows and both are joined.
		Drag(puzzle, 6, 10);
		Drag(puzzle, 2, 14);
		Assert.Equal(2, cells[8].listStartHole.Count);
		Assert.Equal(2, puzzle.CalcFlowCount());
		// Redrawing b from 2 and turning at the bridge toward 9 does not take: b's path stops at
		// 8, and only a stays joined. Cell indexes are rebuilt as y * 6 + x.
		Drag(puzzle, 2, 8, 9);
		Assert.Equal(1, puzzle.CalcFlowCount());
		Assert.Equal(new[] { 2, 8 }, cells[8].listStartHole[1].path.Select(c => c.y * 6 + c.x));

		// At the bend on 16 the drag does not go straight on, so cell 17 (2 * 7 + 5 in the
		// picture) stays empty. Continuing from 16 down to 22 then joins that flow.
		Drag(puzzle, 15, 16, 17);
		Assert.Equal(".", Board(puzzle).Substring(2 * 7 + 5, 1));
		Drag(puzzle, 16, 22);
		// The drag from 33 stops short of the block at 31, so the picture shows d at 32 (5 * 7 +
		// 2) and '#' at 31 (5 * 7 + 1).
		Drag(puzzle, 33, 32, 31);
		Assert.Equal('d', Board(puzzle)[5 * 7 + 2]);
		Assert.Equal('#', Board(puzzle)[5 * 7 + 1]);
		// The two flows through the cross on 27 both turn there, and that cell ends up holding
		// both. Joined flows are then the bridge's a plus three others, 4 of 5, with b left at
		// 2,8.
		Drag(puzzle, 26, 27, 21);
		Drag(puzzle, 32, 33, 27, 28);
		Assert.Equal(2, cells[27].listStartHole.Count);
		Assert.Equal(4, puzzle.CalcFlowCount());
		World.NoErrors();
	}

	[Fact]
	public void HubFlowsEndTogetherAndTheHubStartsTheNextOne()
	{
		PuzzleCtrl puzzle = Play(Custom(5, Rows, "10,11,12", "14,13,12", "2,7,12", "0,5", "4,9"), "drawlinebranch");
		// Cell 12 is where a, b and c all end, and its windmill child points back to it.
		Cell hub = Cells(puzzle)[12];
		Assert.True(hub.isMultiHole);
		Assert.Same(hub, hub.GetComponentInChildren<WindMill>().cell);
		// Each flow drawn to or from the hub joins, and the hub cell shows a, the first flow on
		// it.
		Drag(puzzle, 10, 11, 12);
		Drag(puzzle, 12, 13, 14);
		Drag(puzzle, 12, 7, 2);
		Assert.Equal("..c../..c../aaabb/...../.....", Board(puzzle));
		Assert.Equal(3, puzzle.CalcFlowCount());

		// e drawn from 4 around to the hub cuts b at 13 and takes b off the board, leaving only a
		// and c joined.
		Drag(puzzle, 4, 3, 8, 13, 12);
		Assert.Equal("..cee/..ce./aaae./...../.....", Board(puzzle));
		Assert.Equal(2, puzzle.CalcFlowCount());
		World.NoErrors();
	}

	[Fact]
	public void ALevelClearedByHintsAloneHasABestAndAddsItsStarsOnce()
	{
		PuzzleCtrl puzzle = Play();
		Level level = Data.currentLevel;
		// These are enough hints for two full clears, since each tap lays one flow and
		// flows.Length taps clear the level.
		Wallet.Gain("Hint", 2 * level.flows.Length);
		for (int clear = 0; clear < 2; clear++)
		{
			for (int i = 0; i < level.flows.Length; i++)
				World.Tap("PuzzlePlayScene", "OnClickHint");
			// best equals flows.Length with no drag made, and a second clear adds no stars past 3.
			Assert.Equal("ClearPopup", Scene.CurrentPopupName());
			Assert.Equal(level.flows.Length, level.record.best);
			Assert.Equal(3, Data.GetTotalStars());
			World.Tap("ClearPopup", "OnClickPlayAgain");
		}
		World.NoErrors();
	}

	[Fact]
	public void HintsLaySolutionsAndCostAHintElseOpenTheStore()
	{
		PuzzleCtrl puzzle = Play(Custom(5, Rows, RowFlows));
		// b is drawn through row 0 (cells 1 to 3) to its end. With no hints, the hint button opens
		// the store instead.
		Drag(puzzle, 5, 6, 1, 2, 3, 8, 9);
		World.Tap("PuzzlePlayScene", "OnClickHint");
		Assert.Equal("StorePopup", Scene.CurrentPopupName());
		Scene.ClosePopup();

		// With hints, the tap lays a along row 0, cutting b back to 5,6, and costs one hint; the
		// button shows the 1 left.
		Wallet.Gain("Hint", 2);
		World.Tap("PuzzlePlayScene", "OnClickHint");
		Assert.Equal("aaaaa/bb.../...../...../.....", Board(puzzle));
		Assert.Equal(1, Wallet.GetItemCount("Hint"));
		Assert.Equal("1", World.Get<tk2dTextMesh>("PuzzlePlayScene/btnHint/textHints").text);
		// A locked puzzle ignores the tap and spends nothing.
		puzzle.Lock = true;
		World.Tap("PuzzlePlayScene", "OnClickHint");
		Assert.Equal(1, Wallet.GetItemCount("Hint"));
		puzzle.Lock = false;
		// Direct calls return true while flows are left. The call that completes the board opens
		// the clear popup, and a call after that returns false.
		Assert.True(puzzle.ProcessHint(false));
		Assert.True(puzzle.ProcessHint(true));
		Assert.Equal("ClearPopup", Scene.CurrentPopupName());
		Assert.False(puzzle.ProcessHint(false));
		World.NoErrors();
	}

	[Fact]
	public void AllFlowsJoinedWithEmptyCellsShowTheFillAlertAndAFullBoardClears()
	{
		PuzzleCtrl puzzle = Play(Custom(5, Rows, "0,1,2,3,4", "5,6,7,8,9", "10,11,12,13,14,19,18,17,16,15", "20,21,22,23,24"));
		// The first three drags fill rows 0, 1 and 4, and the third flow is joined straight from
		// 10 to 15. That fills 17 of 25 cells (68 %) and leaves 8 empty, so the alert opens.
		Drag(puzzle, 0, 4);
		Drag(puzzle, 5, 9);
		Drag(puzzle, 20, 24);
		Drag(puzzle, 10, 15);
		Assert.Equal("FillAlertPopup", Scene.CurrentPopupName());
		Assert.Equal(68, (int)puzzle.CalcPipeRate());
		Assert.Equal(8, puzzle.GetNotFilledCells().Count);
		Assert.Equal(Color.red, World.Get<TextMesh>("TopPlayOverlay/coverOrClearCount").color);

		// The alert's hint spends the one hint and fills the board, which clears the level.
		Wallet.Gain("Hint", 1);
		World.Tap("FillAlertPopup", "OnClickHint");
		Assert.Equal(0, Wallet.GetItemCount("Hint"));
		Assert.Equal("ClearPopup", Scene.CurrentPopupName());
		Assert.Empty(puzzle.GetNotFilledCells());
		World.NoErrors();
	}

	[Fact]
	public void MovesCountFlowChangesAndSetTheStars()
	{
		PuzzleCtrl puzzle = Play();
		Level level = Data.currentLevel;
		int flows = level.flows.Length;
		int[] first = Flow(level, 0), second = Flow(level, 1);
		// Two drags on the same flow count as one move.
		Drag(puzzle, first.Take(2).ToArray());
		Drag(puzzle, first.Skip(1).ToArray());
		Assert.Equal(1, puzzle.moveCount);
		// Each pass switches flows twice, so moves reach 1 + 2 * flows. That is above 2 * flows,
		// so one star shows and the count turns red.
		for (int i = 0; i < flows; i++)
		{
			Drag(puzzle, (i % 2 == 0 ? second : second.Reverse()).Take(2).ToArray());
			Drag(puzzle, (i % 2 == 0 ? first : first.Reverse()).Take(2).ToArray());
		}
		Assert.Equal(1 + 2 * flows, puzzle.moveCount);
		Assert.Equal("<color=#ff0000ff>" + (1 + 2 * flows) + "</color>/" + flows, World.Get<TextMesh>("TopPlayOverlay/moveOrFlowCount").text);
		Engine.Run(1);
		Assert.Equal(new[] { true, false, false }, World.Get<TopPlayOverlayHandler>("TopPlayOverlay").stars.Select(s => s.Visible));
		// The solve's first drag is on flow 0, the last flow touched, so it adds no move: 1 + 2f +
		// (f - 1) = 3f, e.g. 15 for 5 flows. That gives a plain clear that still becomes the best.
		Solve(puzzle, level);
		Assert.Equal(3 * flows, puzzle.moveCount);
		Assert.Equal("Clear!", World.Get<TextMesh>("ClearPopup/clearTitle").text);
		Assert.Equal(3 * flows, level.record.best);

		// Play again resets the moves, and a clean solve then lowers best to flows and keeps the
		// total at 3 stars.
		World.Tap("ClearPopup", "OnClickPlayAgain");
		Assert.Equal(0, puzzle.moveCount);
		Solve(puzzle, level);
		Assert.Equal("Perfect!", World.Get<TextMesh>("ClearPopup/clearTitle").text);
		Assert.Equal(flows, level.record.best);
		Assert.Equal(3, Data.GetTotalStars());

		World.NoErrors();
	}
}
