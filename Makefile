STUBS = $(CURDIR)/stubs
SCAN_FEEDER ?= $(STUBS)/sheets
# Backslash paths of src/Demo.cs under Mono, and the stand-ins for ScanDll.dll and kernel32.dll.
RUNENV = MONO_IOMAP=all LD_LIBRARY_PATH=$(STUBS) LD_PRELOAD=$(STUBS)/libkernel32.so SCAN_FEEDER=$(SCAN_FEEDER)

.PHONY: stubs build test run

stubs: stubs/libkernel32.so stubs/libScanDll.so

stubs/libkernel32.so: stubs/kernel32.c
	gcc -shared -fPIC -O2 -o $@ $<

stubs/libScanDll.so: stubs/ScanDll.c stubs/libkernel32.so
	gcc -shared -fPIC -O2 -o $@ $< -Lstubs -lkernel32 -lpthread

build: stubs
	dotnet build Demo.csproj

test: stubs
	$(RUNENV) xvfb-run -a dotnet test tests/Demo.Tests.csproj

run: build
	$(RUNENV) mono bin/Debug/net48/Demo.exe
