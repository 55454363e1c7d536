/*
 * Spawns a drifting cloud. Start picks one of four sprites (Random.Range(1, 5) yields 1 to 4),
 * turns it 0 or 180 degrees and scales it 2 to 2.5 times. It then tweens the cloud from the right
 * edge of a 1768 by 2048 map to the left edge over 25 to 35 seconds while fading it in. Update
 * starts a one-time fade-out near the left edge, and the position tween's finish destroys the
 * object.
 */
using UnityEngine;

public class UIMapcloudObject : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprite;

    private float x;
    private float map_x = 1768;
    private float map_y = 2048;
    private bool fadeOutFlg;

    void Start()
    {
        _sprite.spriteName = "cloud0" + Random.Range(1, 5);
        _sprite.MakePixelPerfect();

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0, 2) * 180);

        float scale = Random.Range(2f, 2.5f);

        _sprite.SetDimensions((int)(_sprite.localSize.x * scale), (int)(_sprite.localSize.y * scale));

        x = _sprite.localSize.x;

        float y = _sprite.localSize.y;

        // Keeps the whole scaled sprite inside the map height.
        float pos_y = Random.Range(-map_y / 2 + y / 2, map_y / 2 - y / 2);

        TweenAlpha.Begin(gameObject, Random.Range(1f, 3f), 1);

        GetComponent<TweenAlpha>().from = 0;

        TweenPosition.Begin(gameObject, Random.Range(25f, 35f), new Vector3(-map_x / 2 + x / 2, pos_y, 0));

        TweenPosition tween = GetComponent<TweenPosition>();

        tween.from = new Vector3(map_x / 2 - x / 2, pos_y, 0);

        EventDelegate.Set(tween.onFinished, deleteObject);
    }

    void Update()
    {
        // Fires half a sprite width before the tween's end point; fadeOutFlg stops it from
        // restarting the fade every frame.
        if (transform.localPosition.x <= -map_x / 2 + x && !fadeOutFlg)
        {
            TweenAlpha.Begin(gameObject, Random.Range(4f, 6f), 0);

            fadeOutFlg = true;
        }
    }

    void deleteObject()
    {
        Destroy(gameObject);
    }
}
