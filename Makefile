# Build, test and run the product. The README documents these targets.
SHELL := /bin/bash
export MONO_IOMAP := all
export DOTNET_CLI_TELEMETRY_OPTOUT := 1
export DOTNET_NOLOGO := 1

SOLUTION := EventsManager.sln
TEST_PROJECTS := $(wildcard tests/*/*.csproj)
TEST_ASSEMBLIES := $(foreach p,$(TEST_PROJECTS),$(dir $(p))bin/$(basename $(notdir $(p))).dll)
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
XUNIT := $(NUGET_PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# stubs/native/NAME.c -> bin/libNAME.so, the file Mono loads for [DllImport("NAME.dll")]
NATIVE := $(patsubst stubs/native/%.c,bin/lib%.so,$(wildcard stubs/native/*.c))

.PHONY: all build deps test console service

all: build

deps:
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth libgdiplus gcc python3-aiosmtpd

build: $(NATIVE)
	dotnet build $(SOLUTION) -nologo -v q -clp:NoSummary

bin/lib%.so: stubs/native/%.c $(wildcard stubs/native/*.h)
	mkdir -p bin && gcc -shared -fPIC -O2 -o $@ $<

# The console, from bin/ (its HomeFolder), in a virtual display when there is none
console: build
	cd bin && if [ -n "$$DISPLAY" ]; then mono esmui.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono esmui.exe; fi

# The processor service, from bin/, under mono-service in the foreground (Ctrl-C ends it), in a virtual display when there is none
service: build
	cd bin && rm -f SelmProcessor.lock && if [ -n "$$DISPLAY" ]; then mono-service --no-daemon -l:SelmProcessor.lock SelmProcessor.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono-service --no-daemon -l:SelmProcessor.lock SelmProcessor.exe; fi

test: build
	rm -f TestResults/*.xml; mkdir -p TestResults
	status=0; stubs/sqlserver/with-stub.sh xvfb-run -a mono $(XUNIT) $(TEST_ASSEMBLIES) -noshadow -nologo -xml TestResults/results.xml || status=$$?; \
	python3 -c 'import sys,xml.etree.ElementTree as E; a=E.parse(sys.argv[1]).getroot().findall("assembly"); p=sum(int(x.get("passed")) for x in a); f=sum(int(x.get("failed"))+int(x.get("errors",0)) for x in a); print(f"{p} passed, {f} failed"); sys.exit(1 if f or not p else 0)' TestResults/results.xml && exit $$status
