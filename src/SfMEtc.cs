/*
 * A plain mission that keeps the base behaviour: it never completes and tracks no progress.
 */
using UnityEngine;

using WelteDor;

internal class SfMEtc : SfMission {
	public SfMEtc(RDMission data) : base(data) {
	}
}
