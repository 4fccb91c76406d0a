internal partial class WorldMedium2 : World {
  public WorldMedium2() {}
  /// <summary>
  /// Overrides World.Key with a constant, so every instance returns "medium2".
  /// </summary>
  public override string Key() { return "medium2"; }
}
