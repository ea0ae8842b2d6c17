/*
 * Steps through every cell of a _FramesX by _FramesY sheet, one cell per _FrameTime seconds, and
 * holds on _PauseFrame for a random time between _MinPauseTime and _MaxPauseTime.
 */
using UnityEngine;

// Same animacje dla ludka z "czepy"
public class AnimationSpioch : MonoBehaviour
{
    public int _FramesX = 1;
    public int _FramesY = 1;
    public float _FrameTime = 1;
    public float _MinPauseTime = 0;
    public float _MaxPauseTime = 1;
    public int _PauseFrame = 1;

    private int _CurrentFrame = 1;
    private float _NextFrameAt = 1;

    private float _ScaleX = 1;
    private float _ScaleY = 1;

    void Start()
    {
        _ScaleX = 1.0f / _FramesX;
        _ScaleY = 1.0f / _FramesY;

        renderer.material.mainTextureScale = new Vector2(_ScaleX, _ScaleY);
        _NextFrameAt = Time.time + _FrameTime;
		// One before the pause cell, so the first step lands on it and the animation opens with a
		// pause.
		_CurrentFrame = _PauseFrame-1;
    }

    void Update()
    {
        if(Time.time > _NextFrameAt)
        {
            _CurrentFrame++;

            _CurrentFrame %= (_FramesX * _FramesY);

            if(_CurrentFrame != _PauseFrame)
                _NextFrameAt = Time.time + _FrameTime;
            else
                _NextFrameAt = Time.time + Random.Range(_MinPauseTime, _MaxPauseTime);

            MoveTexture();
        }
    }

    void MoveTexture()
    {
        float offsetX = _CurrentFrame % _FramesX * _ScaleX;
        // Rows are counted from the top of the texture: on a 2 by 2 sheet, cell 3 gives offset
        // (0.5, 0) and cell 1 gives (0.5, 0.5).
        float offsetY = (1 - (_CurrentFrame/_FramesX)) * _ScaleY;

        renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
