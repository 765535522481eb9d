/*
 * Runs one pop-up ad. On Start it picks a random size, sprite and lifetime, then lays out its
 * child renderers, collider and particle shapes to fit that size. Each frame it counts the
 * lifetime down, widening the progress bar and raising particle emission, until the ad closes
 * itself. The ad can be dragged with the mouse, and StartHack tints it and fixes emission at a set
 * rate. Every enabled instance is kept in the static All list.
 */
using System.Collections.Generic;
using Tobo.Attributes;
using Tobo.Util;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Ad : MonoBehaviour
{
    /// <summary>
    /// Emission rate at full and at zero remaining lifetime, interpolated by UpdateParticles; with
    /// (-3, 5) the rate stays clamped to 0 until 37.5% of the lifetime has passed, since -3 + 8 ×
    /// 0.375 = 0.
    /// </summary>
    public Vector2 spawnRateAsLifetimeApproaches = new(-3f, 5f);
    public float spawnRateWhenBeingHacked = 10;
    public Color beingHackedColour = new Color(0.2f, 0.9f, 0.2f);

    [Space]
    public Vector2 widthRange = new(3, 6);
    public Vector2 heightRange = new(2, 5);
    public Vector2 lifetimeRange = new(5, 12);
    public SpriteRenderer closeButton;
    public SpriteRenderer actualAdSprite;
    public SpriteRenderer progressBar;

    private SpriteRenderer sr;

    [Space] public ParticleSystem zeroParticles;
    public ParticleSystem oneParticles;

    [Space] public Sprite[] adSprites;

    [Space]
    [ReadOnly]
    public int order;

    private Vector2 size;
    private Vector2 extents;
    private bool dragging;
    private Vector2 dragOffset;
    private float lifetime;
    private float startingLifetime;
    private bool beingHacked = false;
    private const float CloseButtonPadding = 0.5f;
    private const float AdSpriteBorderPadding = 0.2f;

    public Vector2 Position => transform.position;
    public Rect Rect => new(min, size);

    private Vector2 min => Position - extents;
    private Vector2 max => Position + extents;
    public float RemainingLifetime => lifetime;
    public float RemainingLifetimeFac => lifetime / startingLifetime;
    public bool BeingHacked => beingHacked;

    /// <summary>
    /// Every enabled ad, added in OnEnable and removed in OnDisable.
    /// </summary>
    static public List<Ad> All = new();

    /// <summary>
    /// Shared sorting-order counter; each ad takes three consecutive values, so an ad started later
    /// draws over earlier ones.
    /// </summary>
    private static int zOrder = 0;

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // With zOrder n: background n, ad image n+1, progress bar and close button both n+2,
        // leaving n+3 for the next ad.
        sr.sortingOrder = order = zOrder++;
        actualAdSprite.sortingOrder = zOrder++;
        progressBar.sortingOrder = zOrder;
        closeButton.sortingOrder = zOrder++;

        size = new(Random.Range(widthRange.x, widthRange.y), Random.Range(heightRange.x, heightRange.y));
        extents = size / 2;
        sr.size = size;
        var col = GetComponent<BoxCollider>();
        col.size = new Vector3(size.x, size.y, 10);

        var actualAdPosition = Vector2.zero;
        var actualAdSpriteSize = size - (Vector2.one * AdSpriteBorderPadding * 2);
        actualAdSprite.transform.localPosition = actualAdPosition;
        actualAdSprite.size = actualAdSpriteSize;

        actualAdSprite.sprite = adSprites[Random.Range(0, adSprites.Length)];

        // Inset by 0.5 from the top-right corner; extents must already be set for max to be right.
        var closeButtonPosition = max - (Vector2.one * CloseButtonPadding);
        closeButton.transform.position = closeButtonPosition;
        closeButton.transform.LocalPositionMut().z = 0f;
        closeButton.gameObject.AddComponent<CloseButton>().Init(this);

        var shape = zeroParticles.shape;
        shape.scale = new Vector3(size.x, 1, size.y);
        shape = oneParticles.shape;
        shape.scale = new Vector3(size.x, 1, size.y);
        zeroParticles.transform.position = Rect.center;
        oneParticles.transform.position = Rect.center;

        // Lifetime must be set before SetProgressBar, which divides by startingLifetime.
        startingLifetime = lifetime = Random.Range(lifetimeRange.x, lifetimeRange.y);

        SetProgressBar();

        Score.adsSpawned++;
    }

    private void OnEnable()
    {
        All.Add(this);
    }

    private void OnDisable()
    {
        All.Remove(this);
    }

    private void Update()
    {
        lifetime -= Time.deltaTime;
        // Expiry counts as a successful view and goes through the same closing path as the close
        // button.
        if (lifetime <= 0)
        {
            Score.adsWatchedSuccessfully++;
            CloseButtonPressed();
        }

        UpdateParticles();
        SetProgressBar();


        // Z creeps up by 0.02 per second, while x and y follow the drag below.
        transform.PositionMut().z += Time.deltaTime * 0.02f;
        if (!dragging)
        {
            return;
        }

        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) + dragOffset;
    }

    private void SetProgressBar()
    {
        // Worked: size.x 4 with a quarter of the lifetime left gives width 0.75 × 3.6 = 2.7 and
        // adjustPos = Lerp(0.2, 2, 0.75) = 1.55, measured from the bottom-left corner.
        var width = (1f - RemainingLifetimeFac) * (size.x - (AdSpriteBorderPadding * 2));
        var adjustPos = Mathf.Lerp(AdSpriteBorderPadding, size.x / 2f, 1f - RemainingLifetimeFac);
        progressBar.transform.position = min + new Vector2(adjustPos, AdSpriteBorderPadding);
        progressBar.size = progressBar.size.WithX(width);
    }

    private void UpdateParticles()
    {
        // Hacked ads use a fixed rate; otherwise the rate rises with elapsed lifetime, and
        // negative values are clamped to zero.
        var t = beingHacked
            ? spawnRateWhenBeingHacked
            : Mathf.Lerp(spawnRateAsLifetimeApproaches.x, spawnRateAsLifetimeApproaches.y, 1f - RemainingLifetimeFac);
        t = Mathf.Max(t, 0);
        var eo = zeroParticles.emission;
        eo.rateOverTime = t;
        eo = oneParticles.emission;
        eo.rateOverTime = t;
    }

    private void OnMouseDown()
    {
        dragging = true;
        // Stores the offset from cursor to ad centre, so the ad keeps its grab point instead of
        // snapping its centre to the cursor.
        dragOffset = (Vector2)transform.position - (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void OnMouseUp()
    {
        dragging = false;
    }

    public void CloseButtonPressed()
    {
        // Notifies VirusSpawner while the ad is still alive, then destroys it.
        VirusSpawner.OnAdClosing(this);
        Destroy(gameObject);
    }

    public void StartHack()
    {
        // Only the first hack of an ad is counted; later calls just reapply the tint.
        if (!beingHacked)
        {
            Score.adsHackedByViruses++;
        }

        beingHacked = true;
        sr.color = beingHackedColour;
    }
}
