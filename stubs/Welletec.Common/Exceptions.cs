// Stand-in for the maker's Welletec.Common exceptions, which no registry serves: what was asked
// for does not exist (404), the caller may not do it (403), or it cannot be done with these data (422).
namespace Welletec;

/// <summary>What was asked for does not exist.</summary>
public class NotFoundException : Exception
{
    public NotFoundException()
    {
    }

    public NotFoundException(string message) : base(message)
    {
    }
}

/// <summary>The caller has no right to do what was asked.</summary>
public class AccessDeniedException : Exception
{
    public AccessDeniedException(string message) : base(message)
    {
    }
}

/// <summary>The request is understood but cannot be carried out with the data given.</summary>
public class UnprocessableEntityException : Exception
{
    public UnprocessableEntityException(string message) : base(message)
    {
    }
}
