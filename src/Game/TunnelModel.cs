/*
 * Holds the `TunnelView` that `TunnelController` drives.
 */
using UnityEngine;
using mvc;

namespace Game{
	public class TunnelModel : Model {

		public TunnelView tunnelView;
	}
}
