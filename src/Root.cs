/// <summary>
/// A DataContainer typed for Data.Root, with no behavior beyond its base class.
/// </summary>
public class RootContainer : DataContainer<Data.Root> {
}
