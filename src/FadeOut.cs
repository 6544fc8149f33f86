/*
 * Waits delay seconds, then lowers the sprite's alpha by speed per second and destroys the object
 * once alpha reaches zero. With the defaults, a fully opaque sprite is gone about 3 + 1 / 0.35 ≈
 * 5.9 seconds after it starts updating.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    Color _color;
    SpriteRenderer _renderer;
    public float delay = 3.0f;

    float _time;

    public float speed = 0.35f;

    // Use this for initialization
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _color = _renderer.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (_time < delay)
        {
            _time += Time.deltaTime;
        }
        else
        {
            _color.a -= Time.deltaTime*speed;
            _renderer.color = _color;

            if (_color.a <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
