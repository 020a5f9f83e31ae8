namespace SDK.Interfaces.User;

public interface IUserService
{
}
