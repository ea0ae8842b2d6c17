/*
 * Plays a sprite-sheet animation by moving the material's texture offset over a grid of _FramesX
 * by _FramesY cells. The inspector fills _Clips; each clip is a list of cell numbers shown
 * _FrameTime seconds apart and repeated a random number of passes. Update plays the clips in array
 * order and applies _EndAnimAction after the last one. Start sets the cell scale that MoveTexture
 * relies on and draws the pass counts, and Play and Reset let other code resume or rewind
 * playback.
 */
using UnityEngine;

public class AnimationFrameClips : MonoBehaviour
{
    /// <summary>
    /// What Update does once the last clip's passes are done: NOTHING rewinds to the first frame
    /// and stops autoplay, DISABLE turns this component off, and LOOP starts again from the first
    /// clip.
    /// </summary>
    public enum EAnimEndAction : int
    {
        NOTHING = 0,
        DISABLE = 1,
        LOOP = 2,
    }

    [System.Serializable]
    public class FrameClipData
    {
        public int[]    _Frames;
        /// <summary>
        /// Bounds for the random pass count. Unity's integer Random.Range excludes the upper bound
        /// unless it equals the lower one, so 2 and 4 give 2 or 3 passes.
        /// </summary>
        public int      _MinLoops = 1;
        public int      _MaxLoops = 1;
        public float    _FrameTime = 0.1f;

        /// <summary>
        /// Pass count drawn for the current run of the clip; it is drawn again each time the clip
        /// finishes.
        /// </summary>
        [HideInInspector]
        public int      _Loops = 1;
    }
    // /---------------------------------------------------

    public FrameClipData[] _Clips;

    public int _FramesX = 1;
    public int _FramesY = 1;
    public bool _Autoplay = true;
    public EAnimEndAction _EndAnimAction = EAnimEndAction.LOOP;

    private int _CurrentFrame;
    private int _CurrentFrameIndex = 0;
    private int _ClipIndex = 0;
    /// <summary>
    /// Passes of the current clip completed so far, compared against that clip's _Loops.
    /// </summary>
    private int _ClipLoop = 0;

    /// <summary>
    /// Time.time at which Update advances. It does not move while autoplay is off, so after Play
    /// the next step can come on the very first frame.
    /// </summary>
    private float _NextFrameAt = 1;

    private float _ScaleX = 1;
    private float _ScaleY = 1;

    void Start()
    {
        // Only the first clip is checked here; an empty _Clips or a first clip without frames
        // leaves the component idle.
        if (_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
        {
            Debug.LogWarning("Uzupelnij klatki animacji!");
            return;
        }

        // One cell's share of the texture, e.g. a 4 by 2 sheet gives a scale of (0.25, 0.5).
        _ScaleX = 1.0f / _FramesX;
        _ScaleY = 1.0f / _FramesY;

        renderer.material.mainTextureScale = new Vector2(_ScaleX, _ScaleY);
        _NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
        _CurrentFrame = _Clips[_ClipIndex]._Frames[0];

        for (int i = 0; i < _Clips.Length; ++i)
        {
            _Clips[i]._Loops = Random.Range(_Clips[i]._MinLoops, _Clips[i]._MaxLoops);
        }
    }

    void Update()
    {
        if (_Autoplay == false)
        {
            return;
        }

        if (_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
        {
            return;
        }
        if (Time.time > _NextFrameAt)
        {
            // Trace with a 3-frame clip and one pass: the index goes to 1, then to 2, which counts
            // the pass, and on the next step the clip ends, so frame 0 (shown on entry) is not
            // repeated.
            if (_ClipLoop < _Clips[_ClipIndex]._Loops)
            {
                // Idziemy po kolei ale petlami
                ++_CurrentFrameIndex;
                _CurrentFrameIndex %= _Clips[_ClipIndex]._Frames.Length;
                // A loop is counted on reaching the last index, once per pass, so the last frame
                // of the final loop is still shown.
                if (_CurrentFrameIndex == (_Clips[_ClipIndex]._Frames.Length-1))
                {
                    ++_ClipLoop;
                }
            }
            else
            {
                // With the passes done, the counters are reset and this clip's pass count is drawn
                // again for its next run, then the next clip starts at its first frame.
                _ClipLoop = 0;
                _Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops,
                    _Clips[_ClipIndex]._MaxLoops);
                ++_ClipIndex;
                _CurrentFrameIndex = 0;

                if (_ClipIndex >= _Clips.Length)
                {
                    // Szkoda że #define nie wchodzi w grę.
                    switch (_EndAnimAction)
                    {
                        case EAnimEndAction.NOTHING:
                            // Reset(false) stops autoplay and rewinds to the first clip; the lines
                            // after the switch still show that clip's first frame once.
                            Reset(false);
                            break;
                        case EAnimEndAction.DISABLE:
                            // Keeps a valid clip index for the shared lines below, then switches
                            // off Update.
                            _ClipIndex = _Clips.Length - 1;
                            enabled = false;
                            break;
                        case EAnimEndAction.LOOP:
                            _ClipIndex = 0;
                            _CurrentFrameIndex = 0;
                            // The first clip's count is drawn again because the draw above applied
                            // to the clip that just finished.
                            _Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops,
                                _Clips[_ClipIndex]._MaxLoops);
                            break;
                    }
                }
            }

            // Shared by every branch. The next step is scheduled from now, so a slow frame delays
            // the following cells rather than skipping them.
            _CurrentFrame = _Clips[_ClipIndex]._Frames[_CurrentFrameIndex];
            _NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
            MoveTexture();
        }
    }

    void MoveTexture()
    {
        // Column is frame modulo _FramesX and row is frame / _FramesX; e.g. frame 5 on a 4x4 sheet
        // gives offset (0.25, 0.25).
        float offsetX = _CurrentFrame % _FramesX * _ScaleX;
        float offsetY = _CurrentFrame / _FramesX * _ScaleY;
        renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }

    /// <summary>
    /// Resumes from the current position without rewinding.
    /// </summary>
    public void Play()
    {
        _Autoplay = true;
    }

    /// <summary>
    /// Rewinds to the first frame of the first clip without drawing new pass counts; the texture
    /// keeps its offset until the next step.
    /// </summary>
    public void Reset(bool play = false)
    {
        _Autoplay = play;

        _CurrentFrameIndex = 0;
        _ClipIndex = 0;
        _ClipLoop = 0;
        _NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
        _CurrentFrame = _Clips[_ClipIndex]._Frames[0];
    }
}
