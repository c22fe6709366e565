/*
 * Walks a ground monster back and forth. Each time neerwall turns true it reverses x once;
 * change_x then holds until neerwall clears, so a long wall contact gives a single turn.
 */
using System.Collections;
using UnityEngine;

public class PatrolWalkerMonster : monster
{

	bool change_x;
	int x = 1;

	private void Start()
	{
		this.ground_check();
		base.StartCoroutine(this.ms08_ai());
	}

	private void Update()
	{
		this.ground_check();
	}

	private IEnumerator ms08_ai()
	{
		while (true)
		{
			if (!this.beatk && this.grounded)
			{
				if (this.neerwall && !change_x)
				{
					change_x = true;
					x = -x;
				}
				else
				{
					this.Move(x);
				}
				//> change direction code
				if (!neerwall)
				{
					change_x = false;
				}
				//<
			}
			yield return null;
		}
	}
}
