/*
 * A view with no behaviour of its own; each lifecycle override only calls the base View.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace velrabex
{
	public class SimpleWaitDialogScreen : View
	{
		protected override void Awake ()
		{
			base.Awake ();
		}

		protected override void Start ()
		{
			base.Start ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}
	}
}
