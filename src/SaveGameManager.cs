/*
 * Singleton holding a screen image and a saving flag, with no methods of its own.
 */
using UnityEngine;

public class SaveGameManager : MonoSingleton<SaveGameManager>
{
	Texture2D mScreenImage = null;
	bool mSaving = false;
}
