namespace SimCentral.Client.ViewModel
{
    public class NotifyTaskCompletion<TResult>
    {
    }
}
