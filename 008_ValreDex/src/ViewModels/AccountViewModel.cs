using ValreDex.Infraestructure;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// One of the signed-in user's accounts.
    /// </summary>
    public class AccountViewModel : ViewModelBase
    {
        public int Id { get; }
        public string Name { get; }

        public AccountViewModel(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
