using UnityEngine;

/// <summary>
/// What Unity's editor files hold for this game: the Resources prefab "prefabs/Number" of one
/// tile, and the scene with its Board. The start and the tests load the scene through Load.
/// </summary>
public static class GameScene {
	public static GameObject Load() {
		Engine.NewScene();

		GameObject prefab = new GameObject("Number");
		Number number = prefab.AddComponent<Number>();
		// In the order Number.Update indexes them, each named by its value.
		int[] values = {6, 8, 9, 14, 15, 17, 23, 7};
		number.sprites = new Sprite[values.Length];
		for (int i = 0; i < values.Length; i++) {
			number.sprites[i] = new Sprite(values[i].ToString());
		}
		prefab.AddComponent<SpriteRenderer>();
		Animator anim = prefab.AddComponent<Animator>();
		anim.AddClip("Merge", 0.2f, null);
		anim.AddClip("Dismiss", 0.3f, "destory");
		// Covers the tile's cell: cells are 1.4 apart.
		prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
		Resources.Register("prefabs/Number", prefab);

		GameObject board = new GameObject("Board");
		BoardControl control = board.AddComponent<BoardControl>();
		control.mergeSound = new AudioClip("merge");
		control.moveSound = new AudioClip("move");
		control.bombSound = new AudioClip("bomb");
		return board;
	}
}
