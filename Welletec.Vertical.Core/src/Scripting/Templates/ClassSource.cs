namespace {Namespace}
{
    public static class {ClassName}
    {
{ClassMemebers}
    }
}
