/*
 * Registers itself with Global in Start and stores the name passed to SetNextImageStorage.
 */
using UnityEngine;

public class NovelEngine : MonoBehaviour {

	string mNextImageStorage;

	void Start() {
		Global.gi().SetPlayingNovelEngine( this );
	}

	public void SetNextImageStorage( string storage ) {
		mNextImageStorage = storage;
	}
}
