/*
 * Slides a tile toward the target local position set by moveToV, fires the Merge animation on
 * arrival when flagged merged, and picks its sprite from num every frame.
 */
using UnityEngine;

public class Number : MonoBehaviour {
	public int num;
	public Sprite[] sprites;
	public Vector3 targetPos;
	public float scaleSpeed=1000;
	public bool move;
	public bool merged;
	public bool bomb;
	Animator anim;
	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	// Use this for initialization
	void Start () {
		targetPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (move) {
			// Exact comparison works because MoveTowards returns the target itself once it is
			// within one step.
			if (transform.localPosition == targetPos) {
				move = false;
				if (merged) {
					merged = false;
					anim.SetTrigger("Merge");
				}
			} else {
					// The step is scaleSpeed units per frame, not scaled by time, so with 1000
					// most moves finish in one frame.
					transform.localPosition = Vector3.MoveTowards (transform.localPosition, targetPos, scaleSpeed);
			}
		}
	
		// Values not listed keep the current sprite; num 14 shows sprites[3].
		switch (num) {
		case 6:
			GetComponent<SpriteRenderer> ().sprite = sprites [0];
			break;
		case 8:
			GetComponent<SpriteRenderer> ().sprite = sprites [1];
			break;
		case 9:
			GetComponent<SpriteRenderer> ().sprite = sprites [2];
			break;
		case 14:
			GetComponent<SpriteRenderer> ().sprite = sprites [3];
			break;
		case 15:
			GetComponent<SpriteRenderer> ().sprite = sprites [4];
			break;
		case 17:
			GetComponent<SpriteRenderer> ().sprite = sprites [5];
			break;
		case 23:
			GetComponent<SpriteRenderer> ().sprite = sprites [6];
			break;
		case 7:
			GetComponent<SpriteRenderer> ().sprite = sprites [7];
			break;
			
		}	
	}

	public void dismiss()
	{
		// Only bomb tiles play Dismiss; others ignore the call.
		if (bomb) {
			anim.SetTrigger("Dismiss");
		}
	}
	public void destory()
	{
		Destroy(gameObject);
	}
	public void moveToV(Vector3 pos)
	{
		targetPos = pos;
		move = true;
	}
}
