public class Root : DataContainer<Data.Root> {
}
