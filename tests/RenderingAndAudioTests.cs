using System.Linq;
using UnityEngine;
using Xunit;

public class SortingLayerTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so clearing here gives each test an empty loop.
    /// </summary>
    public SortingLayerTests()
    {
        PlayerLoop.Clear();
    }

    /// <summary>
    /// Adds a child object with its own SpriteRenderer so the tests can check whether sorting
    /// reaches descendants.
    /// </summary>
    static Renderer Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<SpriteRenderer>();
    }

    [Fact]
    public void SetsLayerAndOrderOfItsOwnRendererOnce()
    {
        GameObject kitty = new GameObject("Kitty");
        Renderer renderer = kitty.AddComponent<SpriteRenderer>();
        Renderer tail = Child(kitty, "Tail");
        SortingLayer sorting = kitty.AddComponent<SortingLayer>();
        sorting.sortingLayerName = "Foreground";
        sorting.sortingOrder = 5;

        // The first frame applies the settings. The order is then changed by hand before a second
        // frame, so an expected order of 1 shows the component does not reapply on later frames.
        // The tail keeping 0 shows that children are left alone by default.
        PlayerLoop.Frame(0.1f);
        renderer.sortingOrder = 1;
        PlayerLoop.Frame(0.1f);

        Assert.Equal("Foreground", renderer.sortingLayerName);
        Assert.Equal(1, renderer.sortingOrder);
        Assert.Equal(0, tail.sortingOrder);
    }

    [Fact]
    public void OnAHierarchyEveryFrameSetsOrderAndAnEmptyNameKeepsTheLayer()
    {
        GameObject popup = new GameObject("Popup");
        Renderer renderer = popup.AddComponent<SpriteRenderer>();
        renderer.sortingLayerName = "UI";
        Renderer button = Child(popup, "Button");
        SortingLayer sorting = popup.AddComponent<SortingLayer>();
        // sortingLayerName is never set here, and the renderer's existing UI layer is expected to
        // survive.
        sorting.sortingOrder = 7;
        sorting.applyToHierarchy = true;
        sorting.executeOnUpdate = true;

        // applyToHierarchy is what makes the child button receive order 7 at all. executeOnUpdate
        // makes the second frame overwrite the manual order 1 back to 7.
        PlayerLoop.Frame(0.1f);
        button.sortingOrder = 1;
        PlayerLoop.Frame(0.1f);

        Assert.Equal("UI", renderer.sortingLayerName);
        Assert.Equal(7, renderer.sortingOrder);
        Assert.Equal(7, button.sortingOrder);
    }
}

public class AudioSourcePoolTests
{
    public AudioSourcePoolTests()
    {
        PlayerLoop.Clear();
    }

    [Fact]
    public void PrewarmsAndHandsBackAReturnedSourceClean()
    {
        GameObject audio = new GameObject("Audio");
        // The object is inactive while prewarmCount is set, so the pool sees 2 once the object is
        // activated. The returned array holds the two sources it made.
        audio.SetActive(false);
        AudioSourcePool pool = audio.AddComponent<AudioSourcePool>();
        pool.prewarmCount = 2;
        audio.SetActive(true);
        AudioSource[] prewarmed = audio.GetComponents<AudioSource>();

        AudioSource first = pool.GetInstance();
        first.clip = AudioClip.Create("Pop", 44100, 1, 44100, false);
        first.loop = true;
        first.volume = 0.3f;
        first.Play();
        // first is dirtied and playing when it goes back to the pool. Of the three gets that
        // follow, the second must return first. A total of three sources means exactly one was
        // created beyond the two prewarmed.
        pool.Pool(first);
        pool.GetInstance();
        AudioSource reused = pool.GetInstance();
        pool.GetInstance();

        Assert.Equal(2, prewarmed.Length);
        Assert.Same(prewarmed[0], first);
        Assert.Same(first, reused);
        // A returned source is expected back reset: no clip, no loop, full volume and playOnAwake
        // off.
        Assert.Null(reused.clip);
        Assert.False(reused.loop);
        Assert.Equal(1f, reused.volume);
        Assert.False(reused.playOnAwake);
        Assert.Equal(3, audio.GetComponents<AudioSource>().Length);
    }
}

public class AudioManagerTests
{
    [Fact]
    public void SoundsTakeTheirClipsSettingsAndAStingFollowsTheMusicVolume()
    {
        PlayerLoop.Clear();
        QuameVio.KittyPawp.AudioManager audio = KittyPawp.Example.Prefabs.AudioManager();
        AudioClip music = KittyPawp.Example.Prefabs.Clip("music", 30f);
        AudioClip loop = KittyPawp.Example.Prefabs.Clip("loop", 0.1f);
        AudioClip sting = KittyPawp.Example.Prefabs.Clip("sting", 0.1f);
        // Assigns the non-public audioConfigPairs field by name. The loop clip gets looping at
        // half volume, and the sting is flagged to stop the background music.
        KittyPawp.Example.Prefabs.Set(audio, "audioConfigPairs", new[]
        {
            new AudioConfigPair { audioClip = loop, config = new AudioClipConfiguration { loop = true, volume = 0.5f } },
            new AudioConfigPair { audioClip = sting, config = new AudioClipConfiguration { isSting = true, stopBgm = true } }
        });
        audio.PlayBackgroundMusic(music);
        audio.SetBackgroundMusicVolume(0.4f);
        audio.SetSoundEffectsVolume(0.8f);

        // Each PlaySoundEffect returns an id that IsSoundEffectPlaying takes later. The
        // unconfigured 0.1 second pop must finish within the half second run, while the looping
        // clip keeps going.
        int looping = audio.PlaySoundEffect(loop);
        int once = audio.PlaySoundEffect(KittyPawp.Example.Prefabs.Clip("pop", 0.1f));
        Scene.Run(0.5f);
        Assert.True(audio.IsSoundEffectPlaying(looping));
        Assert.False(audio.IsSoundEffectPlaying(once));

        audio.PlaySoundEffect(sting);
        AudioSource[] sources = audio.GetComponents<AudioSource>();
        // Volumes are compared to three decimal places. The music keeps 0.4 but is stopped by the
        // sting. The sting plays at the music volume 0.4 rather than the effects volume 0.8. The
        // loop clip gets its configured 0.5 times the effects volume 0.8, which is 0.4.
        Assert.Equal(0.4f, sources.Single(s => s.clip == music).volume, 3);
        Assert.False(sources.Single(s => s.clip == music).isPlaying);
        Assert.Equal(0.4f, sources.Single(s => s.clip == sting).volume, 3);
        Assert.Equal(0.4f, sources.Single(s => s.clip == loop).volume, 3);
    }
}
