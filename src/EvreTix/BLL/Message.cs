//AddContent 页引用此命名空间，但不使用其中的类型
namespace EvreTix.BLL.Message
{
}
