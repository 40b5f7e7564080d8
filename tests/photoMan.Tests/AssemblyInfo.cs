using Xunit;

// 测试共用一个数据库、商品服务替身和 FTP 服务器，依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]
