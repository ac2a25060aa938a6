/// <summary>
/// Declares an empty class with no members, so it holds no behaviour.
/// </summary>
public class PMStoreKitBinding {
}
