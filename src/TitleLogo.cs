/*
 * Flies the logo's three children into place when it is created, then keeps the first child
 * wobbling forever: RandomRotate and RandomRotateBack start each other through iTween oncomplete
 * callbacks. GetChild(2) requires the logo to have at least three children.
 */
using UnityEngine;
using System.Collections;

public class TitleLogo : MonoBehaviour
{
	void Start()
	{
		Hashtable logoHash = new Hashtable();
		logoHash.Add("y" , 6);		logoHash.Add("time" , 0.5f);		logoHash.Add("easetype" , iTween.EaseType.easeOutBounce);
		iTween.MoveFrom(transform.GetChild(0).gameObject , logoHash);
		logoHash.Remove("y");
		logoHash.Add("x" , 6);
		iTween.MoveFrom(transform.GetChild(1).gameObject , logoHash);
		logoHash.Remove("x");
		logoHash.Add("x" , 7);
		logoHash.Add("delay" , 0.3f);
		logoHash.Add("oncompletetarget" , gameObject);
		logoHash.Add("oncomplete" , "RandomRotate");
		// Only the third child's entry, which starts last after a 0.3 s delay, starts the rotation
		// loop.
		iTween.MoveFrom(transform.GetChild(2).gameObject , logoHash);
	}
	void RandomRotate()
	{
		// A turn of up to a full revolution either way, after a 1 to 2 s pause, lasting 0.3 to 1
		// s.
		float angle = Random.Range(-360f , 360f);
		float time = Random.Range(0.3f , 1.0f);
		float delay = Random.Range(1.0f , 2.0f);
		Hashtable logoHash = new Hashtable();
		logoHash.Add("z" , angle);
		logoHash.Add("time" , time);		logoHash.Add("delay" , delay);
		logoHash.Add("oncompletetarget" , gameObject);
		logoHash.Add("oncomplete" , "RandomRotateBack");
		iTween.RotateTo(transform.GetChild(0).gameObject , logoHash);
	}
	void RandomRotateBack()
	{
		float time = Random.Range(0.3f , 1.0f);
		Hashtable logoHash = new Hashtable();
		// Returns to 0 with a bounce and no delay; RandomRotate then picks a new angle.
		logoHash.Add("z" , 0);
		logoHash.Add("time" , time);
		logoHash.Add("easetype" , iTween.EaseType.easeOutBounce);
		logoHash.Add("oncompletetarget" , gameObject);
		logoHash.Add("oncomplete" , "RandomRotate");
		iTween.RotateTo(transform.GetChild(0).gameObject , logoHash);
	}
}
