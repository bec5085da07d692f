using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps through tutorial slides. Each slide hides and shows scene objects, sets localized text,
/// and can place an arrow or steer the camera.
/// </summary>
public class uiHintController : MonoBehaviour
{

	[System.Serializable]
	public struct hintSlide
	{
		public int ID; //Internal hint slide ID
		public int textID; //Internal localName of text
		public bool isDisabled;
		public bool hasArrow; //if have an arrow
		public bool isShifted; //If shifted from center
		public float shiftValue; //Shift position
		public Vector3 arrowPosition; //Position of arrow on screen (center is 0, 0)
		public int arrowAngle; //Rotation of an arrow
		public GameObject[] objectsToHide; //Array of object which should be hidden
		public GameObject[] objectsToShow; //Array of object which should be shown
		public bool moveCamera; //should hint move camera
		public bool arrowOnObject; //If arrow should present above object
		public string followObject; //Name of object which should be pointed
	}

	/* Slides section */
	public hintSlide[] hintSlides;
	/// <summary>
	/// OnDisable undoes the hide/show of the slide at this index, so it must point at the slide
	/// rendered last.
	/// </summary>
	private int currentSlide = 0;

	/* ------ */

	/* UI and world objects */
	private GameObject worldArrow; //Reference of world arrow object
	public Text textRenderer; //Reference of text on canvas
	public Image background; //Reference of background image
	public GameObject arrowObject; //Reference of arrow UI object
    /* ------ */

    void OnEnable()
	{
		// Restarts from slide 0 on every enable; slide 0 is rendered even if its isDisabled is
		// set.
		currentSlide = 0;
		renderSlide();
	}

	void OnDisable()
	{
		// Hands the camera back from hint mode.
		cameraController cc = Camera.main.gameObject.GetComponent<cameraController>();
		if (cc != null) {
			cc.customFollowMode = false;
			cc.customHintsMode = false;
			cc.customTarget = null;
		}
		if (worldArrow != null)
		{
			worldArrow.SetActive(false);
			worldArrow = null;
		}
        //Return hidden objects view on player
        for (int i = 0; i < hintSlides[currentSlide].objectsToHide.Length; i++)
			hintSlides[currentSlide].objectsToHide[i].SetActive(true);
        //Hide showed objects
        for(int i=0;i< hintSlides[ currentSlide ].objectsToShow.Length; i++ )
			hintSlides[ currentSlide ].objectsToShow[ i ].SetActive( false );
	}

	private void moveCamera()
	{
        //Init some objects
		cameraController cc = Camera.main.gameObject.GetComponent<cameraController>( );
		// GameObject.Find matches active objects by name only.
		GameObject target = GameObject.Find( hintSlides[ currentSlide ].followObject );
        //if target not found, log error
		if( target == null ) 
			Debug.Log( "Warning: target = null" );
		else if( ( target != null ) && ( cc != null ) )
		{
            //Set camera to custom mode, and set it target
			cc.customTarget = target;
			cc.customFollowMode = true;
			cc.customHintsMode = true;
            //If arrow should be on world, enable this option
			if( ( hintSlides[ currentSlide ].hasArrow ) && ( hintSlides[ currentSlide ].arrowOnObject ) )
			{
				// The arrow must be a child of the target named "World Arrow". nextSlide and
				// OnDisable hide it again.
				worldArrow = target.transform.Find( "World Arrow" ).gameObject;
				if( worldArrow != null )
					worldArrow.SetActive( true );
			}
		}
	}

	public void nextSlide()
	{
		if (worldArrow != null)
		{
			worldArrow.SetActive(false);
			worldArrow = null;
		}
		// Past the last slide the panel disables itself, which runs the OnDisable cleanup.
		if ( currentSlide < hintSlides.Length - 1)
		{
			//Return hidden objects view on player before leaving the slide
			for (int i = 0; i < hintSlides[currentSlide].objectsToHide.Length; i++)
				hintSlides[currentSlide].objectsToHide[i].SetActive(true);
			for (int i = 0; i < hintSlides[currentSlide].objectsToShow.Length; i++)
				hintSlides[currentSlide].objectsToShow[i].SetActive(false);
			currentSlide++;
            // Disabled slides are skipped by recursion. If every remaining slide is disabled, the
            // recursion reaches the end and closes the panel.
            if(hintSlides[currentSlide].isDisabled)
            {
				nextSlide();
            }
			else
				renderSlide();
		}
		else
			this.gameObject.SetActive(false);
	}
    //Render every entity on slide by slides timeline settings
	private void renderSlide() {
        // Without a localeLoader nothing is rendered, including the object hide/show for this
        // slide.
        localeLoader locales = FindObjectOfType<localeLoader>();
        if (locales == null)
		{
			return;
		}
        //if it's not first slide
		if (currentSlide > 0) {
            //If slide should be shifted from center
			if (hintSlides[currentSlide].isShifted)
				this.transform.GetComponent<RectTransform>().localPosition = new Vector3(hintSlides[currentSlide].shiftValue, 0);
			else
				this.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            //Restore hidden objects view on player
            for (int i = 0; i < hintSlides[currentSlide - 1].objectsToHide.Length; i++)
				hintSlides[currentSlide - 1].objectsToHide[i].SetActive(true);
			//Hide showed objects
			for (int i = 0; i < hintSlides[currentSlide - 1].objectsToShow.Length; i++)
				hintSlides[currentSlide - 1].objectsToShow[i].SetActive(false);
		}
        //Hide objects on current slide
		for (int i = 0; i < hintSlides[currentSlide].objectsToHide.Length; i++)
			hintSlides[currentSlide].objectsToHide[i].SetActive(false);
		//Show hided objects
		for (int i = 0; i < hintSlides[currentSlide].objectsToShow.Length; i++)
			hintSlides[currentSlide].objectsToShow[i].SetActive(true);
        //Localize text
        textRenderer.text = locales.locale[hintSlides[currentSlide].textID];
        //Hide the arrow
		arrowObject.SetActive(false);
        //Activate arrow if needed
		if (hintSlides[currentSlide].hasArrow)
		{
			// Arrows on objects are handled by moveCamera instead, and only when moveCamera is
			// set.
			if (!hintSlides[currentSlide].arrowOnObject)
			{
                // arrowPosition is treated as a point on a 1280x800 frame and scaled to the first
                // child's rect. With a width of 640, an x of 100 becomes 50.
                arrowObject.GetComponent<RectTransform>().localPosition = new Vector2(hintSlides[currentSlide].arrowPosition.x * (transform.GetChild(0).GetComponent<RectTransform>().rect.width/1280), hintSlides[currentSlide].arrowPosition.y * (transform.GetChild(0).GetComponent<RectTransform>().rect.height/800));
                arrowObject.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, hintSlides[currentSlide].arrowAngle);
				arrowObject.SetActive(true);
			}
		}

		if (hintSlides[currentSlide].moveCamera)
		{
			moveCamera();
		}
	}

}
