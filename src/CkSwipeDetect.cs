using UnityEngine;

/**
 * swipe gesture detact 
 */
public class CkSwipeDetect : MonoBehaviour {

	/// <summary>
	/// When true, a left swipe pages forward. When false, a right swipe pages back only if there
	/// are exactly two items.
	/// </summary>
	public bool DailyRank = false;
	private UIDraggableCircularPanel groupPanel;

	private Vector2 fingerStartPos = Vector2.zero;
	private Vector3 clickStartPos = Vector3.zero;

	/// <summary>
	/// A swipe must travel more than 50 screen pixels within 0.5 seconds.
	/// </summary>
	private float minSwipeDist  = 50.0f;
	private float maxSwipeTime = 0.5f;
		
	private float fingerStartTime  = 0.0f;
	private bool isSwipe = false;

	// Use this for initialization
	void Start () {
		groupPanel = GameObject.FindGameObjectWithTag ("infoPanel").GetComponent<UIDraggableCircularPanel>();
	}
	
	// Update is called once per frame
	void Update () {

		// Only single-finger touches over a collider tagged "rank" are read. A touch that ends off
		// the panel leaves isSwipe set until the next Began resets it.
		if (Input.touchCount == 1) // user is touching the screen with a single touch
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
			if(Physics.Raycast(ray, out hit, 100000))
			{
				if(hit.collider.gameObject.CompareTag("rank") ) {
					switch (Input.touches[0].phase)
					{

					case TouchPhase.Began :
						// this is a new touch
						isSwipe = true;
						fingerStartTime = Time.time;
						fingerStartPos = Input.touches[0].position;
						break;

					case TouchPhase.Canceled :
						// The touch is being canceled
						isSwipe = false;
						break;
						
					case TouchPhase.Ended :
						float gestureTime = Time.time - fingerStartTime;
						
						float gestureDist = (Input.touches[0].position - fingerStartPos).magnitude;
						
						if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist){
							Vector2 direction = Input.touches[0].position - fingerStartPos;
						    Vector2 swipeType = Vector2.zero;
						            
						    // The larger axis determines direction. A diagonal swipe with equal
						    // components counts as vertical and is ignored.
						    if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y)){
						    	// the swipe is horizontal:
						    	swipeType = Vector2.right * Mathf.Sign(direction.x);
						    }else{
						    	// the swipe is vertical:
						    	swipeType = Vector2.up * Mathf.Sign(direction.y);
						    }
						            
						    if(swipeType.x != 0.0f){
						        // moving right
								if( swipeType.x > 0) {
									// A right swipe moves to the previous index when there are
									// more than two items, or when there are exactly two and
									// DailyRank is off.
									if(groupPanel.testItemCount == 2 && DailyRank == false) {
										groupPanel.SetFirstIndex(groupPanel.CurrentFirstIndex-1, true);
									}
									if(groupPanel.testItemCount > 2) {
										groupPanel.SetFirstIndex(groupPanel.CurrentFirstIndex-1, true);
									}
								}
								else {
									// 전날꺼 볼 수 있는 것 임시 막음
									if(DailyRank == true) {
										groupPanel.SetFirstIndex(groupPanel.CurrentFirstIndex+1, true);
									}
								}
						    }
						  
						}
						
						isSwipe = false;

					break;
				} // switch
				
			}// rank
				
			} // raycast
			
		}// input

	}
}
