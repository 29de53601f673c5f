/*
 * Moves and rotates a minimap dot to follow the player each frame: world x/z, or z/x when the axes
 * are inversed, is scaled by the map-to-island size ratio and sign-corrected, and the dot turns
 * opposite to the player's yaw around a fixed offset.
 */
using GameItems;
using UnityEngine;

public class MapScr : MonoBehaviour
{
    [SerializeField]
    bool _inversedAxes;

    private const float NORTH_ANGLE_WORLD = -50;

    [SerializeField]
    private RectTransform _dotTransform;

    [SerializeField]
    private RectTransform _root;

    [SerializeField]
    private Vector2 _islandSize = new Vector2(950, 1000);

    [SerializeField]
    private Vector2 _islandSizeMap = new Vector2(581, 530);

    [SerializeField]
    private Vector2 _directionCorrector = new Vector2(1, -1);

    private Transform _player;

    private float _xCoordinate;
    private float _yCoordinate;

    private Vector2 _scaleCorrector;

    public Transform Player
    {
        get
        {
            if (_player == null)
            {
                _player = GameObject.FindGameObjectWithTag("Player").transform;
            }

            return _player;
        }
    }

    void Awake()
    {
        // Map units per world unit; with the defaults that is 581/950 ≈ 0.612 horizontally and
        // 530/1000 = 0.53 vertically.
        _scaleCorrector = new Vector2(_islandSizeMap.x / _islandSize.x, _islandSizeMap.y / _islandSize.y);
    }

    void Update()
    {
        if (_inversedAxes)
        {
            _xCoordinate = Player.position.z * _directionCorrector.x * _scaleCorrector.x;
            _yCoordinate = Player.position.x * _directionCorrector.y * _scaleCorrector.y;
        }
        else
        {
            // With the defaults, a player at x=100, z=200 puts the dot at (61.2, -106), the -1
            // corrector flipping the vertical axis.
            _xCoordinate = Player.position.x * _directionCorrector.x * _scaleCorrector.x;
            _yCoordinate = Player.position.z * _directionCorrector.y * _scaleCorrector.y;
        }

        _dotTransform.localPosition = new Vector3(_xCoordinate, _yCoordinate);

        float playerAngle = Player.eulerAngles.y;

        // eulerAngles.y runs 0..360 and this maps it to -180..180; e.g. 270 becomes -90, giving a
        // dot rotation of -50 - (-90) = 40 degrees.
        while (playerAngle > 180f)
        {
            playerAngle -= 360f;
        }

        _dotTransform.localEulerAngles = Vector3.forward * (NORTH_ANGLE_WORLD - playerAngle);
    }
}
