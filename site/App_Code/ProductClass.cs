/// <summary>
/// 产品后台类：productadd.aspx 只创建它，未调用任何成员
/// </summary>
public class ProductClass
{
}
