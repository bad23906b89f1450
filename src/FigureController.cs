/*
 * Gives every child block the figure's type on Start. It merges neighbouring figures' blocks pass
 * after pass until a pass joins nothing, then refreshes the block sprites, and plays the merge
 * sound when the game object is initialized.
 */
using UnityEngine;

public class FigureController : MonoBehaviour {

	public Types type;
	
	void Start () {
		setFigureType(type);
	}

	void Update () {
	}
	
	void setFigureType(Types type) {
		BlockController[] blocks = getBlocks();
		foreach(BlockController block in blocks) {
			block.setBlockType(type);
		}
	}
	
	public bool tryToJoinNearBlocks() {
		bool joined = false;
		BlockController[] blocks = getBlocks();
		foreach(BlockController block in blocks) {
			// The || short-circuits, so after the first join the remaining blocks wait for the
			// next pass of tryToJoinFigures.
			joined = joined || block.tryToJoinNearBlocks();
		}
		
		if(joined && GmController.initGameObject) {
			GameObject.Find("_GM").GetComponent<ControlsController>().mergeFigurePlaySound();
		}
		
		return joined;
	}
	
	public void updateSprite() {
		BlockController[] blocks = getBlocks();
		foreach(BlockController block in blocks) {
			block.updateSprite();
		}
	}
	
	protected BlockController[] getBlocks() {
		return GetComponentsInChildren<BlockController>();
	}



	public static void tryToJoinFigures() {
		GameObject[] figures = null;
		bool joinAhppends;
		do {
			joinAhppends = false;
			figures = GameObject.FindGameObjectsWithTag("figure");
			for(int i = 0; i < figures.Length; i++) {
				GameObject figure = figures[i];
				// Skips figures destroyed by an earlier join in this pass.
				if(figure != null) {
					joinAhppends = joinAhppends || figure.GetComponent<FigureController>().tryToJoinNearBlocks();
				}
			}
		} while(joinAhppends);
		
		for(int i = 0; i < figures.Length; i++) {
			GameObject figure = figures[i];
			if(figure != null) {
				figure.GetComponent<FigureController>().updateSprite();
			}
		}
	}


}
