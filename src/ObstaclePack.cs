/*
 * Expands a placeholder pack into real obstacles. On Start, each child named "m", "w" or "t"
 * spawns a mine, whirlpool or time prefab at its position under this object's parent, and then the
 * pack destroys itself. OnDrawGizmos colours the same markers in the editor.
 */
using UnityEngine;

public class ObstaclePack : MonoBehaviour {

	public int difficulty;
	public GameObject whirpool;
	public GameObject mine;
	public GameObject time;
	
	private void Start() {
		foreach(Transform child in transform) {
			if(child.name == "m") {
				GameObject childMine = Instantiate(mine,child.position,mine.transform.rotation) as GameObject;
				childMine.transform.parent = transform.parent;
			}

			if(child.name == "w") {
				GameObject childWhirpool = Instantiate(whirpool,child.position,whirpool.transform.rotation) as GameObject;
				childWhirpool.transform.parent = transform.parent;
			}

			if(child.name == "t") {
				// Shifts the marker one unit along its local back axis before spawning the time
				// prefab there.
				child.transform.Translate(Vector3.back);
				GameObject childTime = Instantiate(time,child.position,time.transform.rotation) as GameObject;
				childTime.transform.parent = transform.parent;
			}
		}
		// Spawned objects were parented to this object's parent, so they remain after this
		// Destroy.
		Destroy(gameObject);
	}
	
	private void Update() {
	
	}

	private void OnDrawGizmos() {
		foreach(Transform child in transform) {
			
			if(child.name == "m") {
				Gizmos.color = Color.black;
			}

			if(child.name == "w") {
				Gizmos.color = Color.blue;
			}

			if(child.name == "t") {
				Gizmos.color = Color.yellow;
			}
			// A child with any other name is drawn in whatever colour was set last.
			Gizmos.DrawSphere(child.position, 0.6f);
		}
	}
}
