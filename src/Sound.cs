/// <summary>
/// Plays effects through BMSound, initialising its clips on first use.
/// </summary>
public static class Sound
{
	static BMSound initializedSound;

	public static void Play(string name, float volume = 1.0f, float pitch = 1.0f, bool loop = false)
	{
		BMSound sound = BMSound.Instance;
		if (initializedSound != sound)
		{
			initializedSound = sound;
			sound.Initialize();
		}
		sound.Play(name, volume, loop);
	}
}
