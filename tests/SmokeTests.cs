using Xunit;
public class SmokeTests { [Fact] public void Runs() { Assert.Equal(3, (int)CommonLib.Method.All); } }
