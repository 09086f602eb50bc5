// The start: the engine's part and no more. It loads the scene, runs the engine stand-in's
// frames, turns typed commands into swipes and the restart button, and shows the board and the
// score. Commands, one a line: l, r, u, d (swipe), reset, q (quit).
using System;
using UnityEngine;

static class Program {
	static void Main() {
		GameObject board = GameScene.Load();
		Settle();
		Show(board);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "q") {
			switch (line.Trim()) {
			case "l":
				Swipe(-100, 0);
				break;
			case "r":
				Swipe(100, 0);
				break;
			case "u":
				Swipe(0, 100);
				break;
			case "d":
				Swipe(0, -100);
				break;
			case "reset":
				board.GetComponent<BoardControl>().Reset();
				break;
			default:
				Console.WriteLine("commands: l, r, u, d (swipe), reset, q (quit)");
				continue;
			}
			Settle();
			Show(board);
		}
	}

	// As a player's mouse does it: press, move 100 px that way, release.
	static void Swipe(float dx, float dy) {
		Vector3 from = new Vector3(400, 300, 0);
		Input.SetMouse(true, from);
		Engine.Frame();
		Input.SetMouse(true, new Vector3(from.x + dx, from.y + dy, 0));
		Engine.Frame();
		Input.SetMouse(false, new Vector3(from.x + dx, from.y + dy, 0));
		Engine.Frame();
	}

	// 1.5 s of frames: longer than the 1 s game-over wait and the 0.1 s reset wait.
	static void Settle() {
		for (int i = 0; i < 75; i++) {
			Engine.Frame();
		}
	}

	static void Show(GameObject board) {
		string[,] cells = new string[4, 4];
		foreach (Transform child in board.transform) {
			int x = (int)Math.Round((child.localPosition.x + 2.1f) / 1.4f);
			int y = (int)Math.Round((2.1f - child.localPosition.y) / 1.4f);
			Sprite sprite = child.GetComponent<SpriteRenderer>().sprite;
			cells[y, x] = sprite ? sprite.name : "?";
		}
		for (int y = 0; y < 4; y++) {
			string row = "";
			for (int x = 0; x < 4; x++) {
				row += (cells[y, x] ?? ".").PadLeft(4);
			}
			Console.WriteLine(row);
		}
		Console.WriteLine("score " + PlayerPrefs.GetInt("GameScore"));
	}
}
