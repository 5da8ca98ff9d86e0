using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChallengePage : Page
{
	public int triedToPlay;
	public static ChallengePage Instance;
}
