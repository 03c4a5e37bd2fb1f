using System;
using ModuleResolver;
using Xunit;

namespace Tests
{
    public class TypeResolverTests
    {
        [Fact]
        public void TypeAndFieldTokensResolveInTheirOwnAssembly()
        {
            Type type = typeof(TypeResolver);
            var field = type.GetField("ModuleHandle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

            Assert.Equal(type, Type.GetTypeFromHandle(TypeResolver.GetTypeHandleFromToken(type.MetadataToken)));
            Assert.Equal(field, System.Reflection.FieldInfo.GetFieldFromHandle(TypeResolver.GetFieldHandleFromToken(field.MetadataToken)));
        }
    }
}
