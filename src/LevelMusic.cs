/*
 * Pairs a music clip with a level id for level music lookups.
 */
using UnityEngine;

public class LevelMusic : MonoBehaviour
{
	public AudioClip clip;

	public int levelId;
}
