/*
 * Sets mTexture on the first material of the MeshRenderer. An object that starts beyond world z 50
 * is dropped to local y 0 in Start, and once its z comes to 50 or less, Update tweens it back to
 * its placed local position over one second, only once. Objects that start at z 50 or nearer keep
 * their placement. OnDestroy kills any tween on the transform.
 */
using UnityEngine;
using DG.Tweening;


public class ObjectBehaviour : MonoBehaviour
{
    public enum ObjectTypes
    {
        DECOR,
        STAR,
        MUD,
        ROCK
    }
    #region Variables

    public ObjectTypes ObjectType;

    [SerializeField]
    private float _scalingSpeed = 1f;

    private UnityEngine.Vector3 _originalScale;

    private UnityEngine.Vector3 _originalPosition;

    private UnityEngine.Vector3 _designedPosition;

    private Vector3 _designedScale = Vector3.one;

    private float _spawnPoint = 50f;

    private float _movingStep;

    public Texture mTexture;

    private bool mIsSpawnFar;

    #endregion

    #region Public methods

    private bool mIsStartScaled = false;

    // Use this for initialization
    void Start ()
    {
        // This test uses world z, while the restore target is a local position.
        if(transform.position.z > _spawnPoint)
        {
            mIsSpawnFar = true;
            _designedScale = transform.localScale;
            _designedPosition = transform.localPosition;

            //move object to new position when start
            _originalPosition = transform.localPosition;
            _originalPosition.y = 0;
            transform.localPosition = _originalPosition;
        }
        else
        {
            mIsSpawnFar = false;
        }

        // Reading materials gives per-renderer instances, and only slot 0 receives the texture.
        var materialList = gameObject.GetComponent<MeshRenderer>().materials;

        materialList[0].mainTexture = mTexture;
    }

    // Update is called once per frame
    void Update ()
    {
        if (mIsSpawnFar)
        {
            if(transform.position.z > _spawnPoint)
            {
                return;
            }
            // The flag lets the rise tween start just once, even though z stays at or below the
            // threshold on later frames.
            if(!mIsStartScaled)
            {
                mIsStartScaled = true;
                transform.DOLocalMove(_designedPosition, 1f);
            }
        }
    }

    #endregion

    void OnDestroy()
    {
        transform.DOKill();
    }
}
