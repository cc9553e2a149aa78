/*
 * Stationary enemy whose IsTriggered is false, so contact with another enemy crashes neither it
 * nor the other enemy.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;

namespace velrabex
{
	public class E5View : EnemyView
	{
		
		public E5View ()
		{
		}

		public override bool IsTriggered {
			get {
				return false;
			}
		}

		protected override void Spawn ()
		{
			Type = ElementType.E5;
		}


		protected override void MoveRepite ()
		{
		}
	}
}
