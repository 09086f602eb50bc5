using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the engine stand-in's scene is shared, so the tests never run side by side.
public class GameTests : IDisposable {
	/// <summary>
	/// xUnit makes a new instance for every test, so output holds only that test's lines; console
	/// keeps the real writer so Dispose can put it back.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	GameObject board;

	public GameTests() {
		Console.SetOut(output);
	}

	public void Dispose() {
		Console.SetOut(console);
	}

	static void Frames(int n) {
		for (int i = 0; i < n; i++) {
			Engine.Frame();
		}
	}

	// Starts the scene, then replaces its two start tiles with the rows given ("." is empty).
	void Lay(string rows) {
		board = GameScene.Load();
		// One frame runs Start on the board, which lays the two start tiles that the loop below
		// removes.
		Engine.Frame();
		foreach (Transform child in board.transform) {
			// Destroy is deferred, so these tiles stay children until the end of the frame at the
			// end of Lay; the loop is safe because the transform enumerates a copy.
			UnityEngine.Object.Destroy(child.gameObject);
		}
		string[][] cells = Cells(rows);
		for (int y = 0; y < 4; y++) {
			for (int x = 0; x < 4; x++) {
				if (cells[y][x] != ".") {
					GameObject tile = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Number"));
					tile.transform.parent = board.transform;
					// Cell (x, y) maps to (-2.1 + 1.4x, 2.1 - 1.4y), so (0, 0) is (-2.1, 2.1) and
					// (3, 3) is (2.1, -2.1).
					tile.transform.localPosition = new Vector3(-2.1f + 1.4f * x, 2.1f - 1.4f * y, 0);
					// num is set after Instantiate has sent Awake but before the next frame sends
					// Start.
					tile.GetComponent<Number>().num = int.Parse(cells[y][x]);
				}
			}
		}
		Engine.Frame();
	}

	static string[][] Cells(string rows) {
		// Rows split on '|' and cells on a single space, so an extra space would yield an
		// empty-string cell.
		return rows.Split('|').Select(row => row.Split(' ')).ToArray();
	}

	// Press, move that far, release; then frames until the tiles have arrived.
	static void Drag(float dx, float dy) {
		// The press gets a frame of its own so that GetMouseButtonDown is true there, then the
		// move comes in the following frame; the 10 frames after release are 0.2 s for the tiles
		// to arrive.
		Input.SetMouse(true, new Vector3(400, 300, 0));
		Engine.Frame();
		Input.SetMouse(true, new Vector3(400 + dx, 300 + dy, 0));
		Engine.Frame();
		Input.SetMouse(false, new Vector3(400 + dx, 300 + dy, 0));
		Frames(10);
	}

	static void Swipe(char direction) {
		// 'u' is +100 in y and 'd' is -100; any other character drags by (0, 0).
		Drag(direction == 'l' ? -100 : direction == 'r' ? 100 : 0, direction == 'u' ? 100 : direction == 'd' ? -100 : 0);
	}

	string[][] Board() {
		string[][] cells = Cells(". . . .|. . . .|. . . .|. . . .");
		foreach (Transform child in board.transform) {
			// This is the inverse of Lay's mapping, for example (2.1, -2.1) gives x = 4.2 / 1.4 =
			// 3 and y = 3; rounding absorbs float error.
			int x = (int)Math.Round((child.localPosition.x + 2.1f) / 1.4f);
			int y = (int)Math.Round((2.1f - child.localPosition.y) / 1.4f);
			cells[y][x] = child.GetComponent<Number>().num.ToString();
		}
		return cells;
	}

	// The board holds the tiles expected, and newTiles more in cells expected empty; returns
	// the new tiles' values.
	string[] AssertBoard(string expected, int newTiles) {
		string[][] want = Cells(expected), now = Board();
		// The added tiles are found in row-major order. Cells expected to be empty are checked
		// only through this count, not one by one.
		string[] added = Enumerable.Range(0, 16).Where(i => want[i / 4][i % 4] == "." && now[i / 4][i % 4] != ".")
			.Select(i => now[i / 4][i % 4]).ToArray();
		for (int i = 0; i < 16; i++) {
			if (want[i / 4][i % 4] != ".") {
				Assert.Equal(want[i / 4][i % 4], now[i / 4][i % 4]);
			}
		}
		Assert.Equal(newTiles, added.Length);
		return added;
	}

	static int Score() {
		return PlayerPrefs.GetInt("GameScore");
	}

	[Fact]
	public void StartPlacesTwoTilesAndZeroesTheScore() {
		// Seeding 99 makes the later check for 0 show that the start resets the score.
		PlayerPrefs.SetInt("GameScore", 99);
		board = GameScene.Load();
		Engine.Frame();
		string[] tiles = AssertBoard(". . . .|. . . .|. . . .|. . . .", 2);
		Assert.All(tiles, t => Assert.Contains(t, new[] { "6", "7", "8", "9" }));
		Assert.Equal(0, Score());
		Assert.Contains("ad: refreshed", output.ToString());
		Assert.Contains("Facebook: nobody is logged in", output.ToString());
	}

	[Theory]
	[InlineData('l', ". . 6 6|. . . .|. . . .|. . . .", "6 6 . .|. . . .|. . . .|. . . .")]
	[InlineData('r', "6 6 . .|. . . .|. . . .|. . . .", ". . 6 6|. . . .|. . . .|. . . .")]
	[InlineData('u', ". . . .|. . . .|6 . . .|6 . . .", "6 . . .|6 . . .|. . . .|. . . .")]
	[InlineData('d', "6 . . .|6 . . .|. . . .|. . . .", ". . . .|. . . .|6 . . .|6 . . .")]
	public void SwipeSlidesToTheWallOrBesideABlocker(char direction, string rows, string expected) {
		Lay(rows);
		Swipe(direction);
		AssertBoard(expected, 1);
		Assert.Contains("sound: move", output.ToString());
	}

	[Fact]
	public void ClickOrSwipeThatMovesNothingDoesNothing_AndOnePressMovesOnce() {
		Lay(". . . 6|. . . .|. . . .|. . . .");
		// This is a 9 px drag, then a right swipe against the wall; neither may move a tile or
		// print a sound.
		Drag(-9, 0);
		Swipe('r');
		AssertBoard(". . . 6|. . . .|. . . .|. . . .", 0);
		Assert.DoesNotContain("sound:", output.ToString());

		// Held on after a swipe left, the pointer goes on downwards: no second move.
		Input.SetMouse(true, new Vector3(400, 300, 0));
		Engine.Frame();
		Input.SetMouse(true, new Vector3(300, 300, 0));
		Engine.Frame();
		Input.SetMouse(true, new Vector3(300, 0, 0));
		Frames(10);
		Input.SetMouse(false, new Vector3(300, 0, 0));
		Frames(10);
		AssertBoard("6 . . .|. . . .|. . . .|. . . .", 1);
	}

	[Fact]
	public void SwipeIsIgnoredWhileTilesMove() {
		Lay(". . . 6|. . . .|. . . .|. . . .");
		foreach (Transform child in board.transform) {
			// The test expects the 'd' swipe to come while the tiles still move and to be dropped;
			// Frames(50) lets them finish.
			child.GetComponent<Number>().scaleSpeed = 0.1f;
		}
		Swipe('l');
		Swipe('d');
		Frames(50);
		AssertBoard("6 . . .|. . . .|. . . .|. . . .", 1);
	}

	[Fact]
	public void MergeScoresOncePerTargetThenPairAndThirdMake23() {
		Lay("6 8 9 .|. . . .|. . . .|. . . .");
		Swipe('l');
		AssertBoard("14 9 . .|. . . .|. . . .|. . . .", 1);
		Assert.Equal(14, Score());
		Assert.Contains("sound: merge", output.ToString());
		Assert.Equal("Merge", board.transform.Cast<Transform>().First(t => t.GetComponent<Number>().num == 14).GetComponent<Animator>().playing);
		Swipe('l');
		Assert.Equal("23", Board()[0][0]);
		// The second swipe merges 14 and 9 into 23, so the score is 14 + 23 = 37.
		Assert.Equal(14 + 23, Score());
	}

	[Fact]
	public void BombScores30AndBothTilesLeave_NoNewTileOnAFullBoard() {
		Lay("23 7 6 7|7 6 7 6|6 7 6 7|7 6 7 6");
		Swipe('l');
		Assert.Contains("sound: bomb", output.ToString());
		Assert.Contains("Unable to create new tile", output.ToString());
		Assert.Equal(30, Score());
		// 20 frames are 0.4 s, longer than the 0.3 s Dismiss clip whose end event calls "destory".
		Frames(20);
		AssertBoard(". . 6 7|7 6 7 6|6 7 6 7|7 6 7 6", 0);
	}

	[Theory]
	[InlineData(". 23 . .|. . . .|. . . .|. . . .", "23 . . .|. . . .|. . . .|. . . .")]
	[InlineData("6 6 6 6|8 8 8 8|. 9 9 9|9 . . .", "6 6 6 6|8 8 8 8|9 9 9 .|9 . . .")]
	public void NewTileIsA7WhenA23LacksOneOrNoFifth689Is(string rows, string expected) {
		Lay(rows);
		Swipe('l');
		Assert.Equal(new[] { "7" }, AssertBoard(expected, 1));
	}

	[Fact]
	public void EachValueShowsItsSprite() {
		Lay("6 8 9 14|15 17 23 7|. . . .|. . . .");
		foreach (Transform child in board.transform) {
			Assert.Equal(child.GetComponent<Number>().num.ToString(), child.GetComponent<SpriteRenderer>().sprite.name);
		}
	}

	[Fact]
	public void GameOverTakesOneScreenshotOneSecondLater() {
		File.Delete("screenshot.png");
		Lay("6 7 6 7|7 6 7 6|6 7 6 7|7 6 7 6");
		// 45 frames are 0.9 s and 10 more make 1.1 s, on either side of the one-second wait; then
		// 100 frames (2 s) without a new file show that it is taken once.
		Frames(45);
		Assert.False(File.Exists("screenshot.png"));
		Frames(10);
		Assert.True(File.Exists("screenshot.png"));
		File.Delete("screenshot.png");
		Frames(100);
		Assert.False(File.Exists("screenshot.png"));
	}

	[Fact]
	public void ResetClearsTheBoardAndGivesTwoTilesOnce() {
		Lay("6 8 9 .|. . . .|. . . .|. . . .");
		Swipe('l');
		BoardControl control = board.GetComponent<BoardControl>();
		control.Reset();
		Engine.Frame();
		// A second Reset one frame later must still leave exactly two tiles once 10 frames have
		// passed.
		control.Reset();
		Assert.Equal(0, board.transform.childCount);
		Assert.Equal(0, Score());
		Frames(10);
		AssertBoard(". . . .|. . . .|. . . .|. . . .", 2);
	}
}
