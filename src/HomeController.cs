/// <summary>
/// An empty subclass of BaseController that adds no members.
/// </summary>
public class HomeController : BaseController
{
}
