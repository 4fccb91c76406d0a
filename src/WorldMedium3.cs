using UnityEngine;

/// The World that contains all levels of the "medium3" series

internal partial class WorldMedium3 : World {

    // Returns what key this world uses
    public override string Key() {
        // Fixed key for finding and storing this group's levels and progress.
        return "medium3";
    }
}
