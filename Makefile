STUBS := $(CURDIR)/stubs/build
RUN := env MONO_IOMAP=all LD_LIBRARY_PATH=$(STUBS)$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))

.PHONY: all build stubs test example clean

all: build

stubs: $(STUBS)/libkernel32.so $(STUBS)/twain_32.dll

$(STUBS)/libkernel32.so: stubs/kernel32.c
	mkdir -p $(STUBS)
	gcc -Wall -O2 -shared -fPIC -o $@ $< -ldl

$(STUBS)/twain_32.dll: stubs/twain_32.c
	mkdir -p $(STUBS)
	gcc -Wall -O2 -shared -fPIC -o $@ $<

build: stubs
	dotnet build -nologo -v q examples/Examples.csproj
	dotnet build -nologo -v q tests/Tests.csproj

# The tests get a home of their own for the registry and the scanner stand-in's settings.
test: build
	$(RUN) HOME=$$(mktemp -d) xvfb-run -a dotnet test --no-build tests/Tests.csproj

example: build
	$(RUN) mono examples/bin/Debug/Examples.exe $(PART) $(ARGS)

clean:
	rm -rf $(STUBS) */bin */obj
