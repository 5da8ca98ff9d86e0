using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class mFacebook : MonoBehaviour
{
	public static mFacebook Instance;
	public void FeedFacebook() { }
	public void FeedTwitter() { }
}
