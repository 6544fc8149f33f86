/*
 * Drag-and-drop meat piece: while dragged, it follows the pointer and the current cub opens its
 * mouth. On release, it is eaten if the last touch ray hit a cub; otherwise it eases back to where
 * it started.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class HamController : MonoBehaviour
{
    public float timeToComeBack;
    private Vector3 startPosition;
    
    private bool _isCanEat;
    private Coroutine _coroutine;
    private void Start()
    {
        startPosition =transform.position;
    }

    private void Update()
    {
        if (Input.touchCount != 0)
        {
            Touch touch = Input.touches[0];
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit;
            // Casts up to 100 units from the first touch; if the ray hits nothing, the previous
            // _isCanEat value is kept.
            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.transform.gameObject.GetComponent<CubController>()!=null)
                {
                    _isCanEat = true;
                }
                else
                {
                    _isCanEat = false;
                }
            }
        }
    }

    public void OnDrag()
    {
         if (_coroutine != null)
        {
            // Stops any running return so it does not pull the piece back during the drag.
            StopCoroutine(_coroutine);
        }       
        CubesManager.Instance.CurrentCub.OpenMouse();
        transform.position = Input.mousePosition;
    }

    public void OnUp()
    {
        if (_isCanEat)
        {
            FeedController.Instance.Eat();
            Destroy(gameObject);
        }
        else
        {
            _coroutine = StartCoroutine(Transition());
            CubesManager.Instance.CurrentCub.Idle();
        }

    }

    /// <summary>
    /// Lerps from the current position each frame while t grows, so the piece eases in and lands
    /// exactly on startPosition when t reaches 1. With timeToComeBack 0.5 and timeScale 1, t rises
    /// by 2 × deltaTime per frame and ends after about half a second.
    /// </summary>
    private IEnumerator Transition()
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (Time.timeScale / timeToComeBack);
            transform.position = Vector3.Lerp(transform.position, startPosition, t);
            yield return 0;
        }
    }
}
