namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A model identified by a text id.
    /// </summary>
    public interface IModel
    {
        string Id { get; set; }
    }
}
