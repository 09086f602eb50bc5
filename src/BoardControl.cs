/*
 * Runs a 4x4 sliding-tile game in which tiles valued 6, 8 and 9 combine into sums, and a 6+8+9
 * tile meeting a 7 turns both into bombs. A mouse drag, tracked in Update and read in FixedUpdate,
 * picks one of the four move methods. Each move method slides every tile toward one edge through
 * Number.moveToV, merges matching neighbours, adds to the "GameScore" PlayerPrefs value and sets
 * moving. Update then waits until no child Number reports move, calls dismiss on each and spawns
 * one tile with newBlock. The grid itself is never stored: cells are read back by raycasting at
 * cell centres, so each tile must be a child of this transform and carry a 2D collider.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Expected on the object named "Board": newBlock parents new tiles to that object, while the tile
/// counts, the settle check and Reset walk this transform's children.
/// </summary>
public class BoardControl : MonoBehaviour {

	/// <summary>
	/// Grid size used only by newBlock for its random start cell and wraparound; the move loops,
	/// the game-over scan and GridToWorldPoint use the literal 4x4 layout, so changing these alone
	/// does not resize the board.
	/// </summary>
	static int rows = 4;
	static int cols = 4;

	/// <summary>
	/// Screen position where the current press began; FixedUpdate measures the drag from here.
	/// </summary>
	Vector3 mouseOrigin;
	/// <summary>
	/// True from a press until release or until one move has fired, so a single drag triggers at
	/// most one move.
	/// </summary>
	bool isDrag;
	
	int points;
	/// <summary>
	/// Set by a move method when any tile got a new cell; it blocks input and the game-over test
	/// until Update sees every tile stopped.
	/// </summary>
	bool moving;
	/// <summary>
	/// Latches once no pair can combine, so the game-over coroutine starts only once; cleared by
	/// Reset.
	/// </summary>
	bool gameover;
	
	/// <summary>
	/// The clips are assigned in the Inspector, and each swipe plays at most one of the three.
	/// </summary>
	public AudioClip mergeSound;
	public AudioClip moveSound;
	public AudioClip bombSound;
	/// <summary>
	/// Blocks a second Reset while the delayed respawn from the first is still pending.
	/// </summary>
	bool resetting;
	
	// Use this for initialization
	void Start () {
		AdMobManager.instance.refresh ();
		// The board opens with two tiles, the same as after Reset.
		newBlock ();
		newBlock ();
		// The score lives only in PlayerPrefs under "GameScore", and every merge adds to it there,
		// so it is zeroed at each start.
		PlayerPrefs.SetInt("GameScore", 0);

        Singleton<kfb>.Instance.checkFBLogin();
	}
	
	// Update is called once per frame
	void Update () {
		// GetMouseButtonDown is true only in the frame the button goes down, so the origin is
		// taken once per press.
		if(Input.GetMouseButtonDown(0)){
			mouseOrigin=Input.mousePosition; 
			isDrag=true;
		}
		//Si relocht el boto
		if(!Input.GetMouseButton(0)){
			// Releasing the button before the drag passes the threshold ends it with no move.
			isDrag=false;
		}
		
		// Settle phase: a move has been issued, and the next tile appears only after every tile's
		// Number.move is false.
		if(moving){
			bool allStopped=true;
			// One child still moving is enough to keep waiting until a later frame.
			foreach (Transform child in transform) {
				if(child.gameObject.GetComponent<Number>().move){
					allStopped=false;
					break;
				}
			}
			// All tiles are at rest, so dismiss is called on each of them, one tile is spawned and
			// input is accepted again. This runs only after a swipe that moved something, because
			// only those set moving.
			if(allStopped){
				foreach (Transform child in transform) {
					child.gameObject.GetComponent<Number>().dismiss();
				}
				newBlock();
				moving=false;
			}
		}
	}
	
	
	/// <summary>
	/// Turns a drag into at most one move per press, then runs the game-over test; it works on the
	/// physics step while Update tracks the button.
	/// </summary>
	void FixedUpdate(){
		// No new input and no game-over test while tiles are still sliding.
		if(moving){
			return;
		}
		if(isDrag){
			//Formule pour moubvement de la soursie
			float xdiff=Input.mousePosition.x-mouseOrigin.x;
			float ydiff=Input.mousePosition.y-mouseOrigin.y;
			//seuil de clic
			if(Mathf.Abs(xdiff)<10 && Mathf.Abs(ydiff)<10){
				return;
			}
			// Cleared before the move is dispatched, so holding the button afterwards fires
			// nothing more; a new press is needed.
			isDrag=false;
			//Si on bouge en horizontal
			bool horizontal=(Mathf.Abs(xdiff)>Mathf.Abs(ydiff));
			// The larger axis wins and a tie goes vertical, so (30, -30) calls moveDown. Screen y
			// grows upward, so a positive ydiff is an upward drag.
			if(horizontal){
				//ves la gauche
				if(xdiff<0){
					moveLeft();
				}else{	
					moveRight();
				}
			}else{
				if(ydiff>0){
					moveUp();
				}else{
					moveDown();
				}
			}
		}
		
		// Game-over test, run only on a full board at rest. Each cell is compared with its right
		// and lower neighbour; canMerge gives the same answer for both orders of a pair, so these
		// two checks cover every adjacent pair.
		if(transform.childCount>=16 && !moving && !gameover){
			bool found=false;
			//Check all tile for merge
			for(int y=0;y<=3;y++){
				for(int x=0;x<=3;x++){
					GameObject go=GetObjectAtGridPosition(x,y);
					if(x<3){
						GameObject go1=GetObjectAtGridPosition(x+1,y);
						if(canMerge(go.GetComponent<Number>().num,go1.GetComponent<Number>().num)){
							found=true;
							// This break leaves only the x loop; the found check at the end of the
							// y loop stops the rest of the scan.
							break;
						}
					}
					
					if(y<3){
						GameObject go1=GetObjectAtGridPosition(x,y+1);
						if(canMerge(go.GetComponent<Number>().num,go1.GetComponent<Number>().num)){
							found=true;
							break;
						}
					}
					
				}
				if(found){break;}
			}
			
			// No adjacent pair can combine, so no swipe can change the board; the gameover latch
			// stops this from rescheduling on every physics step.
			if(!found){
				gameover=true;
				StartCoroutine(showgameover(1));
			}
		}
	}
	
	/// <summary>
	/// Waits waitTime seconds of scaled game time, then calls takeScreen on the Screenshot
	/// singleton.
	/// </summary>
	IEnumerator showgameover(float waitTime){
		yield return new WaitForSeconds(waitTime);
		Singleton<Screenshot>.Instance.takeScreen();
	}
	
	/// <summary>
	/// Slides every tile left. Columns 1 to 3 are handled in that order, so every tile between a
	/// moving tile and the left edge already has its final targetPos, which is where this tile
	/// stops or merges. For each tile, k steps one cell further left per pass: an empty cell
	/// becomes the new target and the walk goes on, and the first occupied cell ends the walk with
	/// a merge or a stop beside it.
	/// </summary>
	void moveLeft(){
		bool merged=false;
		bool haveMoved=false;
		bool haveExploded=false;
		// Column 0 is skipped because those tiles cannot go further left.
		for(int i=1;i<=3;i++){
			for(int j=0;j<=3;j++){
				GameObject cubeToMove=GetObjectAtGridPosition(i,j);
				if(cubeToMove){
					// k is the distance in cells from the tile's own column to the cell being
					// examined.
					int k=1;
					while(true) {
						GameObject matchingCube=GetObjectAtGridPosition(i-k,j);
						if(matchingCube){
							// Combination table keyed on the moving tile's value: 6, 8 and 9 pair
							// into 14, 15 and 17, a pair plus its missing single makes 6+8+9 = 23,
							// and 23 meeting 7 arms both tiles as bombs. A partner that already
							// merged this swipe, or is a bomb, never combines. Every value
							// newBlock or a merge can produce has a case.
							switch(cubeToMove.GetComponent<Number>().num){
								case 6:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										// The score gains the new tile's value: 6 meeting 8 adds
										// 14, and the moving tile becomes 14.
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										// The mover takes over the partner's target and the
										// partner is destroyed; merged marks the new 14 so a tile
										// reaching it later in this swipe stops beside it instead.
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										// 6 meeting 17 completes the set: 6+8+9 = 23 is both the
										// new value and the score gain.
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										// No combination: the tile stops 1.4 units, one cell pitch
										// of GridToWorldPoint, right of the partner's target.
										// Using targetPos instead of the partner's current cell
										// keeps the spacing right when the partner was itself
										// given a new cell earlier in this swipe.
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										// 8 meeting 15 (6+9) also yields 23, the same result as
										// any other route to the full set.
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								// A pair takes only its missing single: 17 needs 6, 15 needs 8 and
								// 14 needs 9; anything else stops beside it.
								case 8+9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+9:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+6:
									if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								// 23 and 7 do not fuse: both are flagged bomb, the score gains 23
								// + 7 = 30, and the mover stops beside the 7 instead of taking its
								// cell.
								case 6+8+9:
									if(matchingCube.GetComponent<Number>().num==7 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										// Neither tile is destroyed in this method; only the bomb
										// flags change here.
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										// Selects the bomb sound for this swipe, which outranks
										// the merge and move sounds.
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								// The same bomb rule from the other side, a 7 sliding into a 23.
								case 7:
									if(matchingCube.GetComponent<Number>().num==6+8+9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
							}
							
							
							// Whatever happened at the occupied cell, the walk ends there.
							break;
						}else{
							// Empty cell: retarget there and keep walking. haveMoved is set here,
							// so a tile that then merges or stops still counts as moved.
							cubeToMove.GetComponent<Number>().moveToV(GridToWorldPoint(i-k,j));
							haveMoved=true;
						}
						k++;
						// The walk stops after column 0; a tile in column 2 of an empty row tries
						// columns 1 and 0 and ends at 0.
						if(i-k<0){
							break;
						}
					}
				}
			}
		}
		// Only a swipe that changed something starts the settle phase, so a blocked swipe spawns
		// no tile.
		if(haveMoved){
			moving=true;	
		}
		//sons
		if(haveExploded){
			// One clip per swipe: bomb first, then merge, then plain move; a swipe that moved
			// nothing is silent.
			AudioSource.PlayClipAtPoint(bombSound, transform.position);
		}else if(merged){
			AudioSource.PlayClipAtPoint(mergeSound, transform.position);
		}else if(haveMoved){
			AudioSource.PlayClipAtPoint(moveSound, transform.position);
		}
	}
	
	/// <summary>
	/// Mirror of moveLeft toward column 3. Columns 2 down to 0 are handled so tiles nearer the
	/// right edge settle first, the walk goes toward larger x, and a blocked tile stops one cell
	/// left of its partner's target. The combination table and scoring are the same as in moveLeft.
	/// </summary>
	void moveRight(){
		bool merged=false;
		bool haveMoved=false;
		bool haveExploded=false;
		// Column 3 is skipped because those tiles are already at the right edge.
		for(int i=2;i>=0;i--){
			for(int j=0;j<=3;j++){
				GameObject cubeToMove=GetObjectAtGridPosition(i,j);
				if(cubeToMove){
					int k=1;
					while(true) {
						// Looks k cells to the right of the tile being moved.
						GameObject matchingCube=GetObjectAtGridPosition(i+k,j);
						if(matchingCube){
							switch(cubeToMove.GetComponent<Number>().num){
								case 6:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										// Stops one cell left of the partner, the mirror of
										// moveLeft's +1.4.
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+9:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+6:
									if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+8+9:
									if(matchingCube.GetComponent<Number>().num==7 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										// As in moveLeft, a 23 meeting a 7 only sets the bomb
										// flags on both tiles and keeps them apart.
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 7:
									if(matchingCube.GetComponent<Number>().num==6+8+9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.x-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
							}
							break;
						}else{
							// An empty cell to the right becomes the new target and the walk
							// continues.
							cubeToMove.GetComponent<Number>().moveToV(GridToWorldPoint(i+k,j));
							haveMoved=true;
						}
						k++;
						// The walk stops after column 3 has been tried.
						if(i+k>3){
							break;
						}
					}
				}
			}
		}
		
		//sounds
		if(haveExploded){
			AudioSource.PlayClipAtPoint(bombSound,transform.position);
		}else if(merged){
			AudioSource.PlayClipAtPoint(mergeSound,transform.position);
		}else if(haveMoved){
			AudioSource.PlayClipAtPoint(moveSound,transform.position);
		}
		
		// Set after the sound is chosen; both happen in the same call, so the order has no effect.
		if(haveMoved){
			moving=true;	
		}
	}
	
	/// <summary>
	/// Moves tiles toward row 0, which is the top of the board, since GridToWorldPoint puts row 0
	/// at y = 2.1 and row 3 at y = -2.1. For each column, rows 1 to 3 are handled in order so upper
	/// tiles settle first. A blocked tile stops 1.4 units below its partner's target; the
	/// combination table and scoring are the same as in moveLeft.
	/// </summary>
	void moveUp(){
		bool merged=false;
		bool haveMoved=false;
		bool haveExploded=false;
		// Here the outer loop runs over columns; only the row order matters for settling.
		for(int i=0;i<=3;i++){
			for(int j=1;j<=3;j++){
				GameObject cubeToMove=GetObjectAtGridPosition(i,j);
				if(cubeToMove){
					int k=1;
					while(true) {
						// Looks k rows above the tile being moved.
						GameObject matchingCube=GetObjectAtGridPosition(i,j-k);
						if(matchingCube){
							switch(cubeToMove.GetComponent<Number>().num){
								case 6:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										// Below the partner means a smaller world y.
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+9:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+6:
									if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+8+9:
									if(matchingCube.GetComponent<Number>().num==7 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 7:
									if(matchingCube.GetComponent<Number>().num==6+8+9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y-=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
							}
							break;
						}else{
							// An empty cell above becomes the new target and the walk continues.
							cubeToMove.GetComponent<Number>().moveToV(GridToWorldPoint(i,j-k));
							haveMoved=true;
						}
						k++;
						// The walk stops after row 0 has been tried.
						if(j-k<0){
							break;
						}
					}
				}
			}
		}
		//Son
		if(haveExploded){
			AudioSource.PlayClipAtPoint(bombSound,transform.position);
		}else if(merged){
			AudioSource.PlayClipAtPoint(mergeSound,transform.position);
		}else if(haveMoved){
			AudioSource.PlayClipAtPoint(moveSound,transform.position);
		}
		if(haveMoved){
			moving=true;	
		}
	}
	
	/// <summary>
	/// Mirror of moveUp toward row 3, the bottom. For each column, rows 2 down to 0 are handled, so
	/// lower tiles settle first. A blocked tile stops 1.4 units above its partner's target, and the
	/// combination table and scoring are unchanged.
	/// </summary>
	void moveDown(){
		bool merged=false;
		bool haveMoved=false;
		bool haveExploded=false;
		for(int i=0;i<=3;i++){
			// Row 3 is skipped because those tiles are already at the bottom.
			for(int j=2;j>=0;j--){
				GameObject cubeToMove=GetObjectAtGridPosition(i,j);
				if(cubeToMove){
					int k=1;
					while(true) {
						GameObject matchingCube=GetObjectAtGridPosition(i,j+k);
						if(matchingCube){
							switch(cubeToMove.GetComponent<Number>().num){
								case 6:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										// Above the partner means a larger world y.
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==9+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else if(matchingCube.GetComponent<Number>().num==8+6 && !matchingCube.GetComponent<Number>().merged
													&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+9:
									if(matchingCube.GetComponent<Number>().num==6 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+9:
									if(matchingCube.GetComponent<Number>().num==8 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 8+6:
									if(matchingCube.GetComponent<Number>().num==9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9);
										cubeToMove.GetComponent<Number>().moveToV(matchingCube.GetComponent<Number>().targetPos);
										cubeToMove.GetComponent<Number>().num=6+8+9;
										cubeToMove.GetComponent<Number>().merged=true;
										Destroy(matchingCube);
										haveMoved=true;
										merged=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 6+8+9:
									if(matchingCube.GetComponent<Number>().num==7 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
								case 7:
									if(matchingCube.GetComponent<Number>().num==6+8+9 && !matchingCube.GetComponent<Number>().merged
										&& !matchingCube.GetComponent<Number>().bomb){
										PlayerPrefs.SetInt("GameScore",PlayerPrefs.GetInt("GameScore")+6+8+9+7);
										cubeToMove.GetComponent<Number>().bomb=true;
										matchingCube.GetComponent<Number>().bomb=true;
										haveMoved=true;
										merged=true;
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
										haveExploded=true;
									}else{
										Vector3 targetMove=matchingCube.GetComponent<Number>().targetPos;
										targetMove.y+=1.4f;
										cubeToMove.GetComponent<Number>().moveToV(targetMove);
									}
									break;
							}
							break;
						}else{
							// An empty cell below becomes the new target and the walk continues.
							cubeToMove.GetComponent<Number>().moveToV(GridToWorldPoint(i,j+k));
							haveMoved=true;
						}
						k++;
						// The walk stops after row 3 has been tried.
						if(j+k>3){
							break;
						}
					}
				}
			}
		}
		//sounds
		if(haveExploded){
			AudioSource.PlayClipAtPoint(bombSound,transform.position);
		}else if(merged){
			AudioSource.PlayClipAtPoint(mergeSound,transform.position);
		}else if(haveMoved){
			AudioSource.PlayClipAtPoint(moveSound,transform.position);
		}
		if(haveMoved){
			moving=true;	
		}	
	}
	
	/// <summary>
	/// Public entry point that clears the board and restarts with two tiles; a second call before
	/// the respawn coroutine finishes returns at once.
	/// </summary>
	public void Reset(){ 
		if(resetting){
			return;
		}
		resetting=true;
		// Destroy takes effect at the end of the frame, so the tiles still exist when this loop
		// finishes.
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
		PlayerPrefs.SetInt("GameScore",0);
		// Clearing moving and gameover here lets FixedUpdate accept input and run the game-over
		// test again on the new board.
		moving=false;
		gameover=false;
		// Spawning waits 0.1 s, so newBlock no longer sees the destroyed tiles in childCount or in
		// its raycasts.
		StartCoroutine(resetNewBlock(0.1f));
	}
	
	IEnumerator resetNewBlock(float waitTime){
		yield return new WaitForSeconds(waitTime);
		newBlock();
		newBlock();
		// Reset may run again only once both new tiles exist.
		resetting=false;
	}
	
	
	/// <summary>
	/// Tells whether a tile of value x can combine with a neighbour of value y, following the move
	/// methods' table but ignoring the merged and bomb flags; only the game-over scan calls it. The
	/// answer is the same for both orders, so (6, 17) and (17, 6) are both true, and (23, 7) counts
	/// even though it arms bombs instead of merging. Any pair not listed, such as 14 against 14,
	/// returns false.
	/// </summary>
	private bool canMerge(int x,int y){
		bool result=false;
		switch(x){
			case 6:
				if(y==8 || y==9 || y==8+9)
					result=true;
				break;
			case 8:
				if(y==6 || y==9 || y==6+9)
					result=true;
				break;
			case 9:
				if(y==6 || y==8 || y==6+8)
					result=true;
				break;
			case 8+9:
				if(y==6)
					result=true;
				break;
			case 8+6:
				if(y==9)
					result=true;
				break;
			case 6+9:
				if(y==8)
					result=true;
				break;
			case 6+8+9:
				if(y==7)
					result=true;
				break;
			case 7:
				if(y==6+8+9)
					result=true;
				break;
		}
		return result;
	}


	/// <summary>
	/// Places one random tile on a free cell. A random start cell is drawn, and the scan moves
	/// right and then down, wrapping to (0,0), until GetObjectAtGridPosition finds nothing there.
	/// The value comes from a weighted draw, limited by how many tiles of each value are already on
	/// the board.
	/// </summary>
	void newBlock(){
		// With every cell filled the scan below could never find a free cell, so this check
		// returns first.
		if(transform.childCount>=16){
			Debug.Log("Unable to create new tile - grid is already full");
			return;
		}
		// Ten entries, three each of 6, 8 and 9 and one 7: a single draw gives 6, 8 or 9 with
		// chance 3/10 each and 7 with chance 1/10.
		int[] candidates={6,8,9,6,8,9,7,6,8,9};
	
		int x=Random.Range(0,cols);
		int y=Random.Range(0,rows);
		bool gotBlock=false;
		while(!gotBlock){
			if(!GetObjectAtGridPosition(x,y)){
				//free slot
				
				
				
				
				Vector2 position=GridToWorldPoint(x,y);
				// Tiles now on the board, counted by value; the pair values 14, 15 and 17 are not
				// counted.
				int count7=0;
				int count6=0;
				int count8=0;
				int count9=0;
				int count6_8_9=0;
				
				foreach (Transform child in transform) {
					switch(child.gameObject.GetComponent<Number>().num){
						case 6:
							count6++;
							break;
						case 7:
							count7++;
							break;
						case 8:
							count8++;
							break;
						case 9:
							count9++;
							break;
						case 6+8+9:
							count6_8_9++;
							break;
					}
				}
				int number=candidates[Random.Range(0,candidates.Length)];
				// Draws again until a value passes its limit.
				while (true){
					number=candidates[Random.Range(0,candidates.Length)];
					//On limite le nombrer a  4 mangaing
					if(count7<count6_8_9){
						number=7;
						break;
					}
					// A 6, 8 or 9 is redrawn once four or more of it are already on the board
					// (count above 3), so with four 6s a drawn 6 loops again. A 7 is never
					// refused, so the loop ends.
					switch(number){
						case 6:
							if(count6>3)
								continue;
							break;
						case 8:
							if(count8>3)
								continue;
							break;
						case 9:
							if(count9>3)
								continue;
							break;
						case 6+8+9:
							if(count6_8_9>3)
								continue;
							break;
						default:
							break;
					}
					break;
				}
				// The tile comes from Resources at "prefabs/Number" and is parented to the object
				// named "Board". It is placed at the cell point as a local position, while
				// GetObjectAtGridPosition casts at that point in world space, so the two agree
				// only while Board's transform leaves coordinates unchanged.
				GameObject go=(GameObject) Instantiate(Resources.Load("prefabs/Number"));
				go.transform.parent = GameObject.Find ("Board").transform;
				go.transform.localPosition = position;
				go.GetComponent<Number>().num=number;
				// After this the loop exits; the wrap step below still runs once but changes
				// nothing that is used.
				gotBlock=true;
			}
			
			//bouclage de la grid
			x++;
			// Past the last column the scan goes to the next row, and past the last row back to
			// the top, so every cell is visited; starting at (3,3), the next cell is (0,0).
			if(x>=cols){
				y++;
				x=0;	
			}
			if(y>=rows){
				y=0;	
			}
		}
		
	}

	//transformation de la gride en pixel
	private static Vector2 GridToWorldPoint(int x,int y){
		// Cells are 1.4 units apart and centred on the origin: x from 0 to 3 gives -2.1 to 2.1,
		// and y grows downward, with row 0 at 2.1 and row 3 at -2.1. For example, (1, 2) maps to
		// (-0.7, -0.7).
		return new Vector2(-2.1f+1.4f*x, 2.1f-1.4f*y);
	}
	
	
	//transformation des pixel en grid
    GameObject GetObjectAtGridPosition(int x, int y){
        // Finds the tile in a cell by casting a ray 0.1 units long to the right from the cell
        // centre and taking the first collider it hits. Every caller then calls
        // GetComponent<Number> on the result, so any other 2D collider at a cell centre would be
        // read as a tile.
        Vector2 rayOrigin = GridToWorldPoint(x, y);
        RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right, 0.1f);
        // A RaycastHit2D converts to false when nothing was hit, and the cell is then reported
        // empty as null.
        if(hit){
            return hit.collider.gameObject;
        }
        return null;
    }
}
