/*
 * Stand-in for the EasyMotion2D plug-in: sprite animation clips, a sprite animation that plays
 * named frame ranges of them with the engine Animation's timing, and a sprite renderer that
 * holds its color. Nothing is drawn.
 */
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteAnimationClip : AnimationClip
	{
		public float frameRate = 30f;
		public int frameCount = 1;
	}

	public class SpriteAnimation : Animation
	{
		public new SpriteAnimationClip clip;

		/// <summary>Plays the whole default clip.</summary>
		public new bool Play()
		{
			if (clip == null)
				return false;
			AddClip(clip, clip.name);
			return Play(clip.name);
		}

		/// <summary>Adds the frames first..last of a clip under a name.</summary>
		public void AddClip(SpriteAnimationClip clip, string name, int firstFrame, int lastFrame)
		{
			float rate = clip != null && clip.frameRate > 0 ? clip.frameRate : 30f;
			AddClip(new AnimationClip { name = name, length = (lastFrame - firstFrame + 1) / rate }, name);
		}

		public void CrossFadeQueued(string name, float fadeLength, QueueMode queue, PlayMode mode)
		{
			PlayQueued(name, queue);
		}

		public void PlayQueued(string name, QueueMode queue, PlayMode mode)
		{
			PlayQueued(name, queue);
		}

		public void Rewind()
		{
			if (isPlaying)
				Play();
		}

		public void Clear()
		{
			Stop();
		}
	}

	public class SpriteRenderer : MonoBehaviour
	{
		public Color color = Color.white;

		public void Clear()
		{
		}
	}
}
